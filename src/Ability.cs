using UnityEngine;

/// <summary>
/// A weapon slot item that is switched on rather than fired: active for activeTime seconds (or
/// until pressed again when it is a toggle), then reloads.
/// </summary>
public class Ability : Weapon
{
    public float activeTime = 5f;
    public bool isToggle;
    public bool active;

    public bool IsToggle { get { return isToggle; } }
    public float LastActivateTime { get; protected set; }

    /// <summary>Share of the active time still left, 1 at activation.</summary>
    public float ActiveState
    {
        get { return active ? Mathf.Clamp01(1f - (Time.time - LastActivateTime) / activeTime) : 0f; }
    }

    public override bool ShootingAvailable
    {
        get { return active ? isToggle : ReloadingState >= 1f; }
    }

    public override bool IsRequireRotation()
    {
        return false;
    }

    public override void Shoot(BaseNetworkPlayer owner)
    {
        if (active && isToggle)
        {
            active = false;
            base.Shoot(owner);
            return;
        }
        active = true;
        LastActivateTime = Time.time;
    }

    protected override void Update()
    {
        base.Update();
        if (active && !isToggle && Time.time - LastActivateTime >= activeTime)
        {
            active = false;
            LastShootTime = Time.time;
        }
    }
}
