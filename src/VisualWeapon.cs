using UnityEngine;

/// <summary>Models of a weapon: one per visual level, a stand under it and a dummy for previews.</summary>
public class VisualWeapon : MonoBehaviour
{
    public GameObject[] levels;
    public GameObject stand;
    public GameObject dummy;

    /// <summary>Levels past the last model use the last one.</summary>
    public GameObject GetLevel(int level)
    {
        return levels[Mathf.Clamp(level, 0, levels.Length - 1)];
    }
}
