/*
 * Scrolls this renderer's material texture horizontally at scrollSpeed units per second.
 */
using UnityEngine;

public class scroll : MonoBehaviour
{
    Material currentMaterial;

    public float scrollSpeed;

    float offset;


    void Start()

    {

        currentMaterial = GetComponent<Renderer>().material;

    }

    void FixedUpdate()

    {

        offset += (scrollSpeed * Time.deltaTime);

        // Wraps an offset of 1.2 to 0.2, keeping the value small.
        offset = offset % 1;

        currentMaterial.mainTextureOffset = new Vector2(offset, 0);

    }

}
