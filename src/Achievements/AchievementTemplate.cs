using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Achievements
{
    /// <summary>An achievement or challenge: the signal it counts, its conditions and its levels.</summary>
    [Serializable]
    public class AchievementTemplate
    {
        public enum AchType { achievement, challenge, fixedChallenge }

        /// <summary>One level: the counter value that unlocks it, its look and its reward.</summary>
        [Serializable]
        public class ProgressionConfig
        {
            public ObscuredInt progressValueToUnlock;
            public CurrencyCost reward;
            public Sprite lockedIcon;
            public Sprite unlockedIcon;
            public AudioClip unlockSound;
        }

        public int id;
        public string name;
        public string localizeNameKey;
        public AchType type;
        public bool isEnabled = true;
        public bool isSecret;
        /// <summary>Counted within one battle only: reset at the next battle start unless completed.</summary>
        public bool oneBattle;
        /// <summary>Value of GameEventTypeEnum the template counts.</summary>
        public int signalType;
        /// <summary>Condition the signal must meet (e.g. a ship id); empty for any.</summary>
        public string parameters = string.Empty;
        public AchievementProgressAnnounceType progressAnnounceType;
        /// <summary>Levels in rising order of progressValueToUnlock.</summary>
        public List<ProgressionConfig> progressionConfigs = new List<ProgressionConfig>();

        public void ForEachProgressionConfig(Action<ProgressionConfig> action)
        {
            progressionConfigs.ForEach(action);
        }
    }
}
