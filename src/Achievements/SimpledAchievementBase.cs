using System;

namespace Achievements
{
    /// <summary>The saved form of an achievement's progress.</summary>
    [Serializable]
    public class SimpledAchievementBase
    {
        public int id;
        public int counter;
        public int completeTimes;
    }
}
