/// <summary>An item that has characteristics (the name starts with a Cyrillic С).</summary>
public interface IСharacteristicsItem
{
}
