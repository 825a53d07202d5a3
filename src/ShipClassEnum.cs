/// <summary>Ship class: Type1 destroyer, Type2 cruiser, Type3 battleship.</summary>
public enum ShipClassEnum
{
    Type1,
    Type2,
    Type3
}
