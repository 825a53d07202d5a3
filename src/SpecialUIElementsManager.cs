using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds scene references to the oxygen bar and its fill image.
/// </summary>
public class SpecialUIElementsManager : SingletonObject<SpecialUIElementsManager> 
{
    [Header("Prefabs")]
    public GameObject OxygenBar;
    public Image OxygenBarFill;
}
