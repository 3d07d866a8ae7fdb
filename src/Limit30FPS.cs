/*
 * Sets the application's target frame rate to 30 when the object wakes.
 */
using UnityEngine;

public class Limit30FPS : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 30;
    }
}
