using ControlFreak2;
using UnityEngine;

/// <summary>
/// On FPSController: eases the weapon toward the aim position while the player scopes, else toward
/// the position it rests at, offset a little against the mouse movement.
/// </summary>
public class WeaponSwayScript : MonoBehaviour
{
    public float amount = 0.02f;
    public float smooth = 6f;

    private Vector3 restPosition;
    private Vector3 swayPosition;
    private PlayerController player;

    void Awake()
    {
        restPosition = transform.localPosition;
        swayPosition = restPosition;
        player = transform.root.GetComponent<PlayerController>();
    }

    public void SetSway(Vector3 position)
    {
        swayPosition = position;
    }

    void Update()
    {
        Vector3 offset = new Vector3(CF2Input.GetAxis("Mouse X"), CF2Input.GetAxis("Mouse Y"), 0) * amount;

        Vector3 target = player.isScoping ? swayPosition : restPosition;

        transform.localPosition = Vector3.Lerp(transform.localPosition, target - offset, smooth * Time.deltaTime);
    }
}
