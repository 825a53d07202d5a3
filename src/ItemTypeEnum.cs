/// <summary>Kind of a catalogue item; the first four are the customize shop tabs in order.</summary>
public enum ItemTypeEnum
{
    Camo,
    Horn,
    Flag,
    Signal,
    Body,
    Upgrade
}
