using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A gun, launcher or ability mounted on a ship: characteristics cached at mount time, reload,
/// turning toward the aim inside its firing zone, and the shot itself.
/// </summary>
public abstract class Weapon : Equipment
{
    public CharacteristicsInfo[] baseСharacteristics =
    {
        new CharacteristicsInfo(CharacteristicsEnum.ShellDamage, 100),
        new CharacteristicsInfo(CharacteristicsEnum.ShellSpeed, 350),
        new CharacteristicsInfo(CharacteristicsEnum.FiringRange, 1000),
        new CharacteristicsInfo(CharacteristicsEnum.Dispersion, 20),
    };
    public int barrels = 1;
    public float reloadTime = 5f;
    /// <summary>Degrees per second.</summary>
    public float rotationSpeed = 30f;
    public List<Transform> firepoints = new List<Transform>();

    public Dictionary<CharacteristicsEnum, float> CachedCharacteristics { get; protected set; }
    public BaseEquipmentController ownerEquipmentController { get; protected set; }
    public float LastShootTime { get; set; }

    protected float minAngle = -180f;
    protected float maxAngle = 180f;

    public virtual bool UseBarrage { get { return false; } }
    public virtual bool IsRequireMainMode { get { return false; } }
    public virtual bool IsRequireSelection { get { return false; } }

    /// <summary>Loaded share: 0 just after a shot, exactly 1 when loaded.</summary>
    public float ReloadingState
    {
        get { return reloadTime <= 0f ? 1f : Mathf.Clamp01((Time.time - LastShootTime) / reloadTime); }
    }

    /// <summary>Seconds left to load.</summary>
    public float ReloadingTime
    {
        get { return Mathf.Max(0f, LastShootTime + reloadTime - Time.time); }
    }

    /// <summary>Loaded, not blocked by its zone, and turned to the aim when it must turn.</summary>
    public virtual bool ShootingAvailable
    {
        get { return ReloadingState >= 1f && !IsBlocked() && (!IsRequireRotation() || IsRotated()); }
    }

    public bool TorpedoShootingAvailable
    {
        get { return ReloadingState >= 1f; }
    }

    public virtual void Init(int angleDefault, BaseEquipmentController eq, MountPoint mountPoint = null)
    {
        base.Init(angleDefault);
        ownerEquipmentController = eq;
        if (mountPoint != null)
        {
            minAngle = mountPoint.minAngle;
            maxAngle = mountPoint.maxAngle;
        }
        trueTargetAngle = targetAngle = Normalize(angleDefault);
        transform.localRotation = Quaternion.Euler(0, targetAngle, 0);
        CachedCharacteristics = baseСharacteristics.ToDictionary(c => c.type, c => GetValueCharacteristics(c.type, eq.currentShipItemInfo));
        // Mounted loaded.
        LastShootTime = Time.time - reloadTime;
    }

    /// <summary>Base value raised by the ship's upgrades (the player's current ship when none is given).</summary>
    public float GetValueCharacteristics(CharacteristicsEnum type, InventoryInfoItem itemInfo = null, UpgradeItem upgrade = null, int levelDelta = 0)
    {
        var info = baseСharacteristics.FirstOrDefault(c => c.type == type);
        float baseValue = info != null ? info.value : 0;
        var ship = itemInfo ?? SingletonObject<InventoryManager>.Instance.GetPlayerCurrentShipInfoItem();
        if (ship == null)
        {
            return baseValue;
        }
        return baseValue * (1f + SingletonObject<InventoryManager>.Instance.GetUpgradeValueFromInventoryItem(ship, type, upgrade, levelDelta));
    }

    public virtual CharacteristicsInfo[] GetCharacteristicsForShop()
    {
        return baseСharacteristics.Select(c => new CharacteristicsInfo(c.type, Mathf.RoundToInt(GetValueCharacteristics(c.type)))).ToArray();
    }

    public virtual void Shoot(BaseNetworkPlayer owner)
    {
        LastShootTime = Time.time;
    }

    public virtual void Launch(Quaternion startRotation, float angle, float maxDispersion, BaseNetworkPlayer owner)
    {
    }

    /// <summary>Turns toward the world point; outside the firing zone the turn stops at the zone edge and the gun is blocked.</summary>
    public void AimTo(Vector3 point)
    {
        TargetPos = point;
        Vector3 dir = point - transform.position;
        float worldYaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
        float parentYaw = transform.parent != null ? transform.parent.eulerAngles.y : 0f;
        float wanted = Mathf.DeltaAngle(parentYaw, worldYaw);
        float clamped = Mathf.Clamp(wanted, minAngle, maxAngle);
        float current = Mathf.DeltaAngle(0f, transform.localEulerAngles.y);
        RotateTo(Normalize(clamped), clamped > current, clamped != wanted, false, Normalize(wanted));
    }

    /// <summary>How far (degrees) the aim is from the middle of the firing zone.</summary>
    public float AngleCenterOfZone()
    {
        return Mathf.Abs(Mathf.DeltaAngle((minAngle + maxAngle) / 2f, trueTargetAngle));
    }

    /// <summary>The aim lies on this weapon's side of the ship (within 90 degrees of its zone middle).</summary>
    public bool CheckCurrentSide()
    {
        return AngleCenterOfZone() <= 90f;
    }

    public void AttachTorpedoSight(Transform sight, Transform owner)
    {
        sight.SetParent(owner, true);
        sight.position = transform.position;
        sight.rotation = transform.rotation;
        sight.gameObject.SetActive(true);
    }

    protected virtual void Update()
    {
        if (!init || !IsRequireRotation())
        {
            return;
        }
        float current = transform.localEulerAngles.y;
        float step = Mathf.DeltaAngle(current, targetAngle);
        float next = current + Mathf.Clamp(step, -rotationSpeed * Time.deltaTime, rotationSpeed * Time.deltaTime);
        transform.localRotation = Quaternion.Euler(0, Normalize(next), 0);
    }

    protected static float Normalize(float angle)
    {
        angle %= 360f;
        return angle < 0 ? angle + 360f : angle;
    }
}
