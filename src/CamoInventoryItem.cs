/*
 * Camouflage item holding the camo textures and a reflect power. Its icon is cut from the bottom
 * half of the camo texture the first time it is needed, then cached. If no sprite can be built,
 * the base icon is used.
 */
using UnityEngine;

public class CamoInventoryItem : InventoryItem
{
    public Texture Texture;
    public Texture MatCap;
    public Texture Decals;

    public float ReflectPower = 1.0f;

    Sprite cachedIcon = null;

    public override Sprite GetIcon()
    {
        if (cachedIcon == null && Texture != null)
        {
            // Only a Texture2D can become a sprite; other texture types leave the base Icon in
            // use.
            var texture = Texture as Texture2D;
            if (texture != null)
            {
                var rect = new Rect(0,0, texture.width, texture.height / 2);
                cachedIcon = Sprite.Create(texture, rect, new Vector2(0, 0), 0.01f);
            }
        }

        if (cachedIcon != null)
	    {
		    return cachedIcon;
	    }

        return Icon;
    }
}
