/*
 * Flag item carrying characteristic values and a flag model. The assigned Icon is used when set.
 * Otherwise a sprite is cut once from one grid cell of the flag mesh's main texture and then
 * cached.
 */
using UnityEngine;
using System.Linq;

public class FlagInventoryItem : InventoryItem
{
    public UpgradeInfo[] values;

    public  GameObject flagGO;

    public Vector2 spriteSize;
    public Vector2 spriteStartShift;
    public Vector2 spriteRegularShift;
    public Vector2 spriteGridPos;

    Sprite cachedIcon = null;

    public float GetValue(CharacteristicsEnum type, int count)
    {
        // Takes the first entry matching type and returns its valuePerCount; no match gives 0.
        var item = values.FirstOrDefault((u) => u.type == type);

        if (item != null)
        {
            return item.valuePerCount;
        }

        return 0;
    }

    public override Sprite GetIcon()
    {
        if (Icon != null)
        {
            return Icon;
        }

        if (cachedIcon == null && flagGO != null)
        {
            var rend = flagGO.GetComponent<MeshRenderer>();
            if (rend)
            {
                var texture = rend.sharedMaterial.mainTexture as Texture2D;
                if (texture != null)
                {
                    // The cell origin is the start shift plus one cell-and-gap stride per grid
                    // step. For example, start 4, gap 2, size 64 and grid x 3 give x = 4 + 66*3 =
                    // 202.
                    var rect = new Rect(spriteStartShift.x + (spriteRegularShift.x + spriteSize.x) * spriteGridPos.x, spriteStartShift.y + (spriteRegularShift.y + spriteSize.y) * spriteGridPos.y, spriteSize.x, spriteSize.y);
                    cachedIcon = Sprite.Create(texture, rect, new Vector2(0, 0), 0.01f);
                }               
            }
        }

        if (cachedIcon != null)
	    {
		    return cachedIcon;
	    }

        // Reached only when no sprite could be built; Icon is unset here, since a set Icon
        // returned earlier.
        return Icon;
    }
}
