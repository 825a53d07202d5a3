using UnityEngine;

/// <summary>A catalogue item prefab: ship, weapon, upgrade, camo, flag, horn or port.</summary>
public class InventoryItem : MonoBehaviour
{
    public string id;
    public ItemTypeEnum itemType;
    public Sprite Icon;

    /// <summary>The localized "items/&lt;prefab name&gt;" term.</summary>
    public string DisplayName
    {
        get { return I2.Loc.ScriptLocalization.Get("items/" + name); }
    }

    public virtual Sprite GetIcon()
    {
        return Icon;
    }
}
