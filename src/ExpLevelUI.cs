/*
 * Draws one level row: its number, its description and an arrow colored by whether the level is
 * learned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpLevelUI : MonoBehaviour {

    public Text level;
    public Text desc;
    public Image arrow;
    public Color defaultColor;
    public Color learnedColor;

    public void Draw(int level, string desc, bool learned) {
        this.level.text = level.ToString();
        this.desc.text = desc;
        arrow.color = learned ? learnedColor : defaultColor;
        
        // The row grows to fit a taller description, but it is never shrunk here.
        var rect = (RectTransform) transform;
        if (rect.sizeDelta.y < this.desc.rectTransform.sizeDelta.y) {
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, this.desc.rectTransform.sizeDelta.y);
        }
    }

    public void ChangeColor(bool learned) {
        arrow.color = learned ? learnedColor : defaultColor;
    }

}
