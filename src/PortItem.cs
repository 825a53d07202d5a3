/*
 * An inventory item that carries the prefab PortApplier instantiates for this port.
 */
using UnityEngine;

public class PortItem : InventoryItem
{
    public GameObject prefab;
}
