/// <summary>
/// Shop entry type for ports that adds no members to BaseShopItem.
/// </summary>
public class PortShopItem : BaseShopItem {
    
}
