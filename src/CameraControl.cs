using UnityEngine;

/// <summary>Battle camera helpers: the map centre, torpedo mode, and the aim point where the view meets the sea.</summary>
public class CameraControl : SingletonObject<CameraControl>
{
    public Transform centerPoint;
    public float aimDistance = 3000f;

    public bool TorpedoModActive { get; set; }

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
