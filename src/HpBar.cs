/*
 * Shows the local player's HP bar only while that player exists and is alive, updating the text,
 * the fill and a color blended from the zero-HP to the full-HP color. Updates happen only when the
 * whole-number HP changes. When the recorded HP is zero, which includes any time the bar was
 * hidden, the sprites are picked again by ship class.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour {
    
    [System.Serializable]
    public class HpBarTypes {
        public ShipClassEnum shipType;
        public Sprite fillImage;
        public Sprite backImage;
    }
    
    public Image parentObject;
    public Image filImage;
    public Text hpText;

    public Color fullHpColor;
    public Color zeroHpColor;
    
    public HpBarTypes[] types;
    
    float currentValue;
    
    void Update () {
        parentObject.gameObject                      // живые корабли игроков
            .SwitchActive (NetworkManager.Instance.LocalPlayer != null && NetworkManager.Instance.LocalPlayer.isLife);
        if (parentObject.gameObject.activeSelf) {
            // The int cast drops fractions, so 49.7 HP is shown and compared as 49.
            float currentHP = (int)NetworkManager.Instance.LocalPlayer.CurrentHp;
            float maxHP = NetworkManager.Instance.LocalPlayer.MaxHp;

            if (currentValue == currentHP) return;
            
            if (currentValue == 0 && currentHP != 0) {
                foreach (var type in types) {
                    if (type.shipType == NetworkManager.Instance.LocalPlayer.CurrentShip.classType) {
                        parentObject.sprite = type.backImage;
                        filImage.sprite = type.fillImage;
                        break;
                    }
                }
            }
            
            currentValue = currentHP;
            hpText.text = string.Format("HP: {0}/{1}", currentHP, maxHP);
            filImage.fillAmount = currentHP / maxHP;
            // fillAmount also serves as the blend factor, so at half HP the color sits midway
            // between the two colors.
            filImage.color = Color.Lerp(zeroHpColor, fullHpColor, filImage.fillAmount);
        } 
        else {
            currentValue = 0;
        }
    }
}
