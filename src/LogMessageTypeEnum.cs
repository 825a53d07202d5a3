/// <summary>Kinds of battle log lines.</summary>
public enum LogMessageTypeEnum
{
    FriendlyCap,
    EnemyCap,
    Kill
}
