/// <summary>Ship and weapon characteristics.</summary>
public enum CharacteristicsEnum
{
    Armor,
    Speed,
    Maneuverability,
    ManeuverSpeed,
    RadarRadius,
    Size,
    /// <summary>
    /// ShellDamage through DispersionCoef are the values IsWeapon counts as cannon characteristics;
    /// the others belong to the hull.
    /// </summary>
    ShellDamage,
    ShellSpeed,
    FiringRange,
    Dispersion,
    DispersionCoef,
    RewardExpBonus,
    RewardSoftBonus,
    TechUpgradeCount
}
