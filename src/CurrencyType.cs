/// <summary>Currencies and resources; the names are the JSON keys CurrencyManager saves.</summary>
public enum CurrencyType
{
    Default,
    Soft,
    Hard,
    Expirience,
    Premium,
    FreeSpin,
    Paint,
    Horn,
    Flag,
    Level,
    ShipLevel,
    Specialization,
    SpecDestroyer,
    SpecCruiser,
    SpecBattleship
}
