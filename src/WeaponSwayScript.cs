using ControlFreak2;
using UnityEngine;

/// <summary>
/// On FPSController: eases the weapon toward the position it rests at, offset a little against
/// the mouse movement.
/// </summary>
public class WeaponSwayScript : MonoBehaviour
{
    public float amount = 0.02f;
    public float smooth = 6f;

    private Vector3 swayPosition;

    void Awake()
    {
        swayPosition = transform.localPosition;
    }

    public void SetSway(Vector3 position)
    {
        swayPosition = position;
    }

    void Update()
    {
        Vector3 offset = new Vector3(CF2Input.GetAxis("Mouse X"), CF2Input.GetAxis("Mouse Y"), 0) * amount;

        transform.localPosition = Vector3.Lerp(transform.localPosition, swayPosition - offset, smooth * Time.deltaTime);
    }
}
