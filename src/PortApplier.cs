/*
 * Keeps a single instantiated port prefab in the scene. Load shows the inventory port flagged as
 * used and falls back to the shop's default port. SetPrefab replaces the previous instance and
 * resets the preview camera.
 */
using System.Linq;
using UnityEngine;

public class PortApplier : MonoBehaviour
{
    private GameObject currentPrefab;

    private void Start()
    {
        Load();
    }

    public void Load()
    {
        var ports = SingletonObject<InventoryManager>.Instance.GetAllPlayerPorts();
        var usedPort = ports.FirstOrDefault(x => x.isUsed);

        if (usedPort != null)
        {
            SetPrefab(usedPort.item);
        }
        else
        {
            var defaultPort = SingletonObject<ShopManager>.Instance.ports.FirstOrDefault(x => x.isDefault);
            if (defaultPort != null)
                SetPrefab(defaultPort.item);
        }
    }
    
    public void SetPrefab(GameObject prefab)
    {
        // Selecting the same prefab again neither recreates the instance nor resets the camera.
        if (currentPrefab == prefab)
            return;

        if (currentPrefab != null)
            Destroy(currentPrefab);

        currentPrefab = Instantiate(prefab);
        PreviewPlayer.ResetCamera();
    }

    public void SetPrefab(InventoryItem currentItem)
    {
        // The cast requires a PortItem, and any other InventoryItem throws InvalidCastException.
        SetPrefab(((PortItem)currentItem).prefab);
    }
}
