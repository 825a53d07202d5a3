using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Paints a ship or weapon model with the camo fitted on its ship, highlights it in previews,
/// and holds the points where fires and death explosions appear.
/// </summary>
public class ShipCamoApplier : MonoBehaviour
{
    [Serializable]
    public class DamagePoint
    {
        public Transform pos;
        /// <summary>Ship section: 1 bow, 2 middle, 3 stern.</summary>
        public int section;
    }

    public DamagePoint[] firePoints = new DamagePoint[0];
    public Color highlightColor = Color.yellow;

    private readonly List<GameObject> additionalMeshes = new List<GameObject>();
    private Renderer[] renderers = new Renderer[0];

    public void AddAditionalMesh(GameObject mesh)
    {
        additionalMeshes.Add(mesh);
    }

    /// <summary>Collects the renderers and lays on the camo in use on the owning ship, if any.</summary>
    public void Init()
    {
        renderers = GetComponentsInChildren<Renderer>().Concat(additionalMeshes.SelectMany(m => m.GetComponentsInChildren<Renderer>())).ToArray();
        var controller = GetComponentInParent<EquipmentController>();
        var shipInfo = controller != null ? controller.currentShipItemInfo : null;
        var camo = shipInfo == null ? null : shipInfo.containsItems.Where(x => x.isUsed).Select(x => x.item).OfType<CamoInventoryItem>().FirstOrDefault();
        if (camo != null)
        {
            foreach (var r in renderers)
            {
                r.material.mainTexture = camo.Texture;
            }
        }
    }

    public void Highlight(bool on)
    {
        foreach (var r in renderers)
        {
            r.material.color = on ? highlightColor : Color.white;
        }
    }

    public DamagePoint[] GetFirePoints()
    {
        return firePoints;
    }
}
