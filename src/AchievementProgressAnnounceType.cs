/// <summary>When an achievement's progress is announced.</summary>
public enum AchievementProgressAnnounceType
{
    ALWAYS,
    ANNOUNCE_50_PERCENT
}
