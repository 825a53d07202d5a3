using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>The ship's level upgrade: each level needs experience and a number of subsystems.</summary>
public class LevelUpgradeItem : UpgradeItem
{
    [Serializable]
    public class LevelInfo
    {
        public ObscuredInt subsystemLevel;
        public ObscuredInt needExpirience;
    }

    public LevelInfo[] levels;

    /// <summary>Number of levels whose experience threshold the given experience reaches.</summary>
    public int GetLevel(int expirience)
    {
        int level = 0;
        while (level < levels.Length && expirience >= levels[level].needExpirience)
        {
            level++;
        }
        return level;
    }

    /// <summary>True when going from oldExp to newExp experience reaches a new level.</summary>
    public bool IsLevelUp(int oldExp, int newExp)
    {
        return GetLevel(newExp) > GetLevel(oldExp);
    }
}
