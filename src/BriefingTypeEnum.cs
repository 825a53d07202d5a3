/// <summary>Look of a briefing message.</summary>
public enum BriefingTypeEnum
{
    Info,
    Warning
}
