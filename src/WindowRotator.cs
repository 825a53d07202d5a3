using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps which offer packs still take turns in the menu, and how many rewarded ads were watched
/// this session.
/// </summary>
public class WindowRotator : SingletonDontDestroy<WindowRotator>
{
    public List<int> packIds = new List<int>();
    public int rewardedAdsShown;

    public void RemovePack(int packId)
    {
        packIds.Remove(packId);
    }

    public void RewardedADSShown()
    {
        rewardedAdsShown++;
    }
}
