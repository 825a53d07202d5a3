/*
 * Drop that opens the set chest through ShopChestViewer and ignores the count.
 */
using UnityEngine;

public class WeightedLootChest : WeightedLootBase
{
    public Chest chest;

    public override void GiveReward(int count)
    {
        ShopChestViewer.Instance.OpenChest(chest);
    }
}
