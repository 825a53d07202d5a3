/// <summary>Battle teams.</summary>
public enum TeamEnum
{
    Blue,
    Red
}
