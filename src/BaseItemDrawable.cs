using UnityEngine;
using UnityEngine.UI;

/// <summary>One shop item in a shop list; pressing it selects the item in its shop.</summary>
public class BaseItemDrawable : MonoBehaviour
{
    public Image icon;
    public Text nameText;
    public GameObject selectedMark;
    public GameObject lockMark;

    public BaseShopItem ShopItem { get; protected set; }
    protected BaseShopViewer viewer;

    public virtual void Draw(BaseShopItem item, BaseShopViewer shopViewer)
    {
        ShopItem = item;
        viewer = shopViewer;
        icon.sprite = item.item.GetIcon();
        nameText.text = item.item.DisplayName;
        Selected(false);
        UpdateLock();
    }

    public virtual void Selected(bool selected)
    {
        selectedMark.SetActive(selected);
    }

    /// <summary>Locked while the player does not meet the item's requirements.</summary>
    public virtual void UpdateLock()
    {
        lockMark.SetActive(ShopItem.IsLocalLocked());
    }

    public void Click()
    {
        viewer.Selected(ShopItem);
    }
}
