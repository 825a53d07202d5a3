/*
 * Paints one weapon's reload progress as a fill and a color, and shows the remaining time while
 * the weapon is not fully reloaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReloadBar : MonoBehaviour {
    public Image fillImage;
    public Text timerCounter;

    public void Draw(WeaponEquipmentSlot.WeaponState state) {
        fillImage.fillAmount = state.reloading;
        
        if (state.blocked) {
            fillImage.color = MainCannonAimingHUD.Instance.blockedColor;
        } else if (state.reloading < 1 || Mathf.Abs(state.rotated) > 0.01) {
            fillImage.color = MainCannonAimingHUD.Instance.reloadColor;
        } else {
            fillImage.color = MainCannonAimingHUD.Instance.completeColor;
        }

        timerCounter.gameObject.SwitchActive(state.reloading != 1);

        if (timerCounter.gameObject.activeSelf) {
            timerCounter.text = string.Format("{0:0.00}", state.reloadingTime);
        }

    }

}
