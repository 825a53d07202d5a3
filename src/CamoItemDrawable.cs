/// <summary>A camouflage, horn, flag or signal in the cosmetics shop.</summary>
public class CamoItemDrawable : BaseItemDrawable
{
}
