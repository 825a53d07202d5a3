/// <summary>Raised by the shop viewers when another item is shown or bought.</summary>
public delegate void SwitchItemDelegate(BaseShopItem item);
