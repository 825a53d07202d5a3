/*
 * Copies a ShipInventoryItem's icon, display name and tier into the three assigned UI components
 * whenever DrawShip is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>A ship card: picture, name and tier.</summary>
public class ShipItemDrawable : MonoBehaviour
{
    public Image icon;
    public Text nameText;
    public Text tierText;

    public void DrawShip(ShipInventoryItem ship)
    {
        icon.sprite = ship.GetIcon();
        nameText.text = ship.DisplayName;
        tierText.text = ship.tier.ToString();
    }
}
