/*
 * Fire button for one equipment slot. Init binds it to the equipment controller and hides it when
 * the slot is empty. Update then keeps the button's interactability, main-mode highlight and
 * reload fill current each frame, and does nothing until Init has run. The button for the current
 * main mode is shown at full size, while the others shrink to 0.75 with a transparent background.
 * OnButton fires the slot.
 */
using Photon;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ShootButton : UnityEngine.MonoBehaviour {
    public int slot;
    bool isMain;
    public bool isActive;
    public Image reloadImage;
    public Image pictogram;

    EquipmentController equipmentController;
    Image image;
    public Button button;
    public Color ActiveColor;
    public Color DisactiveColor;
    public Text SubCanonCountText;

    void Awake() {
        image = GetComponent<Image>();
        // Hidden until Init finds an item in its slot.
        this.SwitchActive(false);
    }

    public void Init(BaseEquipmentController ec) {
        equipmentController = (EquipmentController) ec;
        if (equipmentController.slots[slot] == null || equipmentController.slots[slot].inventoryItem == null) {
            this.SwitchActive(false);
            return;
        }

        this.SwitchActive(true);
        if (equipmentController.slots[slot].inventoryItem.pictogram != null) {
            pictogram.sprite = equipmentController.slots[slot].inventoryItem.pictogram;
        } else {
            // Without its own pictogram, the item takes the icon of the first weapon type with a
            // matching equipment type. If none matches, the sprite is left as it was.
            var iconInfo = SingletonObject<InventoryManager>.Instance.weaponTypes
                .FirstOrDefault(x => x.equipmentTypes == equipmentController.slots[slot].inventoryItem.equipmentType);
                
            if (iconInfo != null) {
                pictogram.sprite = iconInfo.icon;
            }
        }

        if (equipmentController.CurrentMainMode != null) {
            if (equipmentController.CurrentMainMode.id == slot) {
                transform.localScale = Vector3.one;
                image.color = new Color(image.color.r, image.color.g, image.color.b, 256);
                isMain = true;
            } else if (equipmentController.CurrentMainMode.id != slot && slot < 2) {
                transform.localScale = Vector3.one * 0.75f;
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
                isMain = false;
            }
        }

    }

    void Update() {
        if (!equipmentController) { return; }

        if (equipmentController.slots[slot] == null || equipmentController.slots[slot].inventoryItem == null) {
            this.SwitchActive(false);
        } else if (equipmentController.slots[slot].inventoryItem.equipmentType != EquipmentTypes.Ability) {
            button.interactable = !NetworkManager.Instance.LocalPlayer.IsUnderWater;
        }
        if (equipmentController.CurrentMainMode != null) {
            // The isMain checks make these branches run only when the main mode changes, not on
            // every frame.
            if (equipmentController.CurrentMainMode.id == slot && !isMain) {
                transform.localScale = Vector3.one;
                image.color = new Color(image.color.r, image.color.g, image.color.b, 256);
                isMain = true;
            } else if (equipmentController.CurrentMainMode.id != slot && isMain) {
                transform.localScale = Vector3.one * 0.75f;
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
                isMain = false;
            }
        }

        if (equipmentController.slots[slot] != null) {
            var weaponSlot = equipmentController.slots[slot];
            var states = weaponSlot.GetStates();
            var maxReload = 0f;
            // Blocked states are skipped. A toggle state sets the fill to 1 or 0 and ends the loop
            // before any color is set. Otherwise inactive states keep the highest reload value,
            // and an active state sets activeState, which later states can overwrite. The color
            // follows the last state that reaches it.
            foreach (var state in states) {
                if (state.blocked) continue;
                if (state.isToggle) {
                    maxReload = state.active ? 1 : 0;
                    break;
                }
                if (!state.active) {
                    if (maxReload < state.reloading) maxReload = state.reloading;
                } else maxReload = state.activeState;

                reloadImage.color = state.active ? ActiveColor : DisactiveColor;
            }
            reloadImage.fillAmount = maxReload;
        }
    }

    public void OnButton() {
        equipmentController.Shoot(slot);
    }

}
