// Stand-in for the editor-only scene-view icon API (IconManager): outside the editor there is nothing to draw.
using UnityEngine;

/// <summary>
/// Editor scene-view icons; outside the editor there is nothing to draw, so every call does nothing.
/// </summary>
public static class IconManager
{
    public enum LabelIcon { None }

    public enum Icon { None }

    public static void SetIcon(GameObject gObj, LabelIcon icon) { }

    public static void SetIcon(GameObject gObj, Icon icon) { }

    public static void SetIcon(GameObject gObj, Texture2D texture) { }

    public static void RemoveIcon(GameObject gObj) { }
}
