/// <summary>Kind of a chest.</summary>
public enum ChestType
{
    Common,
    Rare,
    Epic
}
