/// <summary>Owner of a capture point.</summary>
public enum PointStatus
{
    Neutral,
    Blue,
    Red
}
