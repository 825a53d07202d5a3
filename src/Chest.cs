using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// A purchasable chest whose contents come from LootTable.
/// </summary>
public class Chest : MonoBehaviour
{
    public ChestType chestType;
    public WeightedLootTable LootTable;
    public ObscuredInt SoftCost;
    public ObscuredInt HardCost;
    public Sprite ChestIcon;
    public Color GlowColor;
}
