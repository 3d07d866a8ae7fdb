/*
 * Sets the application's target frame rate to 60 when the object wakes.
 */
using UnityEngine;

public class Limit60FPS : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 60;
    }
}
