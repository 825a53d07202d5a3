using UnityEngine;

/// <summary>
/// Place on a ship model where the weapons of one slot are mounted. Angles are degrees of yaw
/// relative to the mount's forward; the gun fires only inside minAngle..maxAngle.
/// </summary>
public class MountPoint : MonoBehaviour
{
    public SlotTypes slot;
    public int angleDefault;
    public float minAngle = -180f;
    public float maxAngle = 180f;
}
