using System;

/// <summary>Bonus to one characteristic for each count (level) of an item.</summary>
[Serializable]
public class UpgradeInfo
{
    public CharacteristicsEnum type;
    public float valuePerCount;
}
