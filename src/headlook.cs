using UnityEngine;
using ControlFreak2;

public class headlook : MonoBehaviour
{
    public float speed;

    void FixedUpdate() // mouse based free look function
    {
        // The plane sits at the player's height, so the cursor ray is projected to that level.
        Plane screen_center_plane = new Plane(Vector3.up, transform.position); // create y axis plane at player position
        var camera_ray = Camera.main.ScreenPointToRay(CF2Input.mousePosition); // shoot ray from camera to cursor position

            float hitdist = 0.0f;
            // A ray parallel to the plane misses, and the rotation stays unchanged.
            if (screen_center_plane.Raycast(camera_ray, out hitdist))
            {
                // rotate
                Vector3 targetPoint = camera_ray.GetPoint(hitdist);

                Quaternion targetRotation = Quaternion.LookRotation(targetPoint - transform.position);
                // Inside FixedUpdate, Time.deltaTime gives the fixed step, and Slerp clamps the
                // fraction to 1.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, speed * Time.deltaTime);
            }
    }
}
