using UnityEngine;

/// <summary>
/// Hangar preview camera; ResetCamera puts it back where the scene placed it.
/// </summary>
public class PreviewPlayer : MonoBehaviour
{
    private static PreviewPlayer instance;

    private Vector3 startPosition;
    private Quaternion startRotation;

    void Awake()
    {
        instance = this;
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
    }

    public static void ResetCamera()
    {
        if (instance == null) return;
        instance.transform.localPosition = instance.startPosition;
        instance.transform.localRotation = instance.startRotation;
    }
}
