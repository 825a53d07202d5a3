/*
 * Base for anything a loot table can drop. Its defaults return the override icon and empty texts,
 * give no reward, report not special, and allow dropping. CanMult is not virtual and is the
 * inverse of ShowAsSpecial, so special drops skip level scaling.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class WeightedLootBase : MonoBehaviour
{
    public Sprite OverrideShowIcon;

    public virtual Sprite GetIcon()
    {
        return OverrideShowIcon;
    }
    public virtual string GetDescription()
    {
        return string.Empty;
    }

    public virtual string GetInfoDescription()
    {
        return string.Empty;
    }

    public virtual string GetName()
    {
        return string.Empty;
    }

    public virtual void InitTooltipForInfo(TooltipStarter tooltip)
    {
        tooltip.text = GetName();
    }

    public virtual void GiveReward(int count)
    {
    }

    public virtual bool ShowAsSpecial()
    {
        return false;
    }

    public virtual bool CanDrop()
    {
        return true;
    }

    public bool CanMult()
    {
        return !ShowAsSpecial();
    }
}
