using UnityEngine;

/// <summary>
/// The battle camera's rig, with Camera.main as its child: kept at the local player's ship each frame and turned
/// round it by the view input (Mouse X turns, Mouse Y tilts within limits). Also the map centre, torpedo mode, and
/// the aim point where the view meets the sea.
/// </summary>
public class CameraControl : SingletonObject<CameraControl>
{
    public Transform centerPoint;
    public float aimDistance = 3000f;
    /// <summary>Degrees turned per unit of view input.</summary>
    public float turnSpeed = 2f;
    public float minTilt = -5f;
    public float maxTilt = 30f;

    private float yaw;
    private float tilt;

    public bool TorpedoModActive { get; set; }

    void LateUpdate()
    {
        var player = SingletonObject<NetworkManager>.Instance.LocalPlayer;
        if (player == null)
        {
            return;
        }
        yaw += Input.GetAxis("Mouse X") * turnSpeed;
        tilt = Mathf.Clamp(tilt - Input.GetAxis("Mouse Y") * turnSpeed, minTilt, maxTilt);
        transform.SetPositionAndRotation(player.transform.position, Quaternion.Euler(tilt, yaw, 0f));
    }

    /// <summary>Point on the sea (y = 0) under the centre of the view; zero when the view does not reach the sea within aimDistance.</summary>
    public Vector3 GetAimPoint()
    {
        Transform cam = Camera.main.transform;
        if (cam.forward.y >= 0f)
        {
            return Vector3.zero;
        }
        float distance = cam.position.y / -cam.forward.y;
        return distance > aimDistance ? Vector3.zero : cam.position + cam.forward * distance;
    }
}
