/// <summary>Nation of a ship.</summary>
public enum NationEnum
{
    USA,
    Japan,
    Germany,
    Britain,
    USSR
}
