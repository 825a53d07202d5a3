using System;
using System.Linq;
using UnityEngine;

/// <summary>The kinds of battle reward events, each drawn as a ribbon on the reward card.</summary>
public class RewardManager : SingletonDontDestroy<RewardManager>
{
    [Serializable]
    public class RewardType
    {
        public int type;
        public string nameTerm;
        public Sprite icon;
    }

    [Serializable]
    public class RewardEvent
    {
        public int type;
    }

    public RewardType[] rewardTypes;

    public RewardType GetRewardType(int type)
    {
        return rewardTypes.First(x => x.type == type);
    }
}
