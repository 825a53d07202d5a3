/*
 * Inventory item that adds a single audio clip to the base item.
 */
using UnityEngine;

public class HornInventoryItem : InventoryItem
{
    public AudioClip sound;
}
