/// <summary>Kinds of ship equipment.</summary>
public enum EquipmentTypes
{
    MainCannon,
    SubCannons,
    Torpedo,
    Ability
}
