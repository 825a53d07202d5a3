/// <summary>An item that has characteristics.</summary>
public interface ICharacteristicsItem
{
}
