using UnityEngine;
using UnityEngine.UI;

/// <summary>Map of the battle: one decal per capture point, placed by its world position and tinted by its owner.</summary>
public class MiniMap : SingletonObject<MiniMap>
{
    public Image[] pointDecals = new Image[0];
    /// <summary>World distance from the centre shown at the map's edge.</summary>
    public float worldRadius = 3000f;
    public float mapHalfSize = 100f;

    private int nextDecal;

    public int GetPointDecalNumber()
    {
        return nextDecal++;
    }

    public void ShowPointOnMap(CheckPoint point)
    {
        var decal = pointDecals[point.DecalIndex];
        decal.gameObject.SetActive(true);
        Vector3 p = point.transform.position / worldRadius * mapHalfSize;
        decal.transform.localPosition = new Vector3(p.x, p.z, 0);
        decal.color = Color.white;
    }

    public void SetPointColor(Color color, int decalIndex)
    {
        pointDecals[decalIndex].color = color;
    }
}
