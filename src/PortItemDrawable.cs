/// <summary>A port skin in the port shop.</summary>
public class PortItemDrawable : BaseItemDrawable
{
}
