using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Shows the shared Tooltip with this object's text when pressed.</summary>
public class TooltipStarter : MonoBehaviour, IPointerClickHandler
{
    public enum Align { top_right, top_left, bottom_left, bottom_right }

    public string text;
    public bool isLocalized = true;
    public Align align = Align.top_right;
    public int delay = 3;
    public AudioClip sound;
    /// <summary>Where the tooltip points; this object when unset.</summary>
    public Transform target;

    public void OnPointerClick(PointerEventData eventData)
    {
        Show();
    }

    public void Show()
    {
        var tooltip = SingletonObject<Tooltip>.Instance;
        tooltip.sound = sound;
        tooltip.Show(delay, text, target != null ? target : transform, align, isLocalized);
    }
}
