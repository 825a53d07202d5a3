/*
 * GameObject extension methods that forward icon changes to IconManager.
 */
using UnityEngine;

public static class IconManagerExtension {
   public static void SetIcon(this GameObject gObj, IconManager.LabelIcon icon) {
        // The enum None value means clearing the icon instead of setting it.
        if (icon == IconManager.LabelIcon.None) {
            IconManager.RemoveIcon(gObj);
            return;
        }

        IconManager.SetIcon(gObj, icon);
   }

    public static void SetIcon(this GameObject gObj, IconManager.Icon icon)
    {
        if (icon == IconManager.Icon.None)
        {
            IconManager.RemoveIcon(gObj);
            return;
        }

        IconManager.SetIcon(gObj, icon);
    }

    /// <summary>
    /// Textures are passed on with no None check, so this overload never removes an icon.
    /// </summary>
    public static void SetIcon(this GameObject gObj, Texture2D texture) {
        IconManager.SetIcon(gObj, texture);
    }

    /// <summary>
    /// Lets callers clear an icon without naming an enum value.
    /// </summary>
    public static void RemoveIcon(this GameObject gObj)
    {
        IconManager.RemoveIcon(gObj);
    }
}
