using System.Linq;

/// <summary>A tech upgrade fitted on a ship; its count on the ship is its level.</summary>
public class UpgradeItem : InventoryItem
{
    public UpgradeInfo[] values;

    /// <summary>Bonus for the given characteristic at the given level (e.g. 0.05 per level, level 3 gives 0.15).</summary>
    public float GetValue(CharacteristicsEnum type, int count)
    {
        var info = values == null ? null : values.FirstOrDefault(v => v.type == type);
        return info == null ? 0f : info.valuePerCount * count;
    }
}
