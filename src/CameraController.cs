using System.Collections;
using ControlFreak2;
using UnityEngine;

/// <summary>
/// On the player's "CameraController" child. The mouse turns it in world space and the player
/// follows its facing. It holds the first and third person cameras under FPSCameraHolder and
/// TPSCameraHolder.
/// </summary>
public class CameraController : MonoBehaviour
{
    const float MAXPITCH = 80f;
    const float SHAKEANGLE = 2f;
    const float SHAKETIME = 0.1f;

    public Camera fpsCamera;
    public Camera tpsCamera;

    public float heightOffset = 1.6f;
    public float aimOffset = 0.5f;
    public float sensitivity = 2f;

    private float yaw;
    private float pitch;

    private Quaternion fpsCameraRotation;

    public void Initialize()
    {
        fpsCamera = transform.FindChild("FPSCameraHolder").GetComponentInChildren<Camera>(true);
        tpsCamera = transform.FindChild("TPSCameraHolder").GetComponentInChildren<Camera>(true);

        fpsCameraRotation = fpsCamera.transform.localRotation;

        yaw = transform.parent.eulerAngles.y;
        pitch = 0;
        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
    }

    void Update()
    {
        // The cursor is free while paused or while the inventory is open, so the mouse does not look.
        if (!GUIMaster.isPaused && (Inventory.Instance == null || !Inventory.Instance.IsOpen))
        {
            yaw += CF2Input.GetAxis("Mouse X") * sensitivity;
            pitch -= CF2Input.GetAxis("Mouse Y") * sensitivity;
            pitch = Mathf.Clamp(pitch, -MAXPITCH, MAXPITCH);
        }

        // Set every frame, so the player turning after this child does not turn it further.
        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
    }

    public void Shake()
    {
        StopAllCoroutines();
        StartCoroutine(ShakeCamera());
    }

    IEnumerator ShakeCamera()
    {
        Transform fpsCameraTransform = fpsCamera.transform;
        Quaternion shakeRotation = fpsCameraRotation * Quaternion.Euler(-SHAKEANGLE, 0, 0);
        float time = 0;

        while (time < SHAKETIME)
        {
            fpsCameraTransform.localRotation = Quaternion.Slerp(shakeRotation, fpsCameraRotation, time / SHAKETIME);
            yield return null;
            time += Time.deltaTime;
        }

        fpsCameraTransform.localRotation = fpsCameraRotation;
    }
}
