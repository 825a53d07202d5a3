using System;
using UnityEngine;


// Класс содержащий информацию об нации
[Serializable]
public class NationInfo
{
    /// <summary>
    /// Pairs a nation value with the icon shown for it.
    /// </summary>
    public NationEnum nation;
    public Sprite icon;
}
