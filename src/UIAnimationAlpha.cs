using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the object's CanvasGroup or Graphic in after Delay, or blinks it while enabled when loop is
/// set; disabling puts back DefaultColor.
/// </summary>
public class UIAnimationAlpha : MonoBehaviour
{
    public Color DefaultColor = Color.white;
    public float Delay;
    public float duration = 0.5f;
    public bool loop;

    private CanvasGroup canvasGroup;
    private Graphic graphic;
    private float time;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        graphic = GetComponent<Graphic>();
    }

    void OnEnable()
    {
        time = 0;
        SetAlpha(0);
    }

    void OnDisable()
    {
        SetAlpha(1);
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time < Delay) return;
        float t = (time - Delay) / duration;
        SetAlpha(loop ? Mathf.PingPong(t, 1f) : Mathf.Clamp01(t));
    }

    private void SetAlpha(float alpha)
    {
        if (canvasGroup) canvasGroup.alpha = alpha;
        if (graphic)
        {
            var color = DefaultColor;
            color.a = DefaultColor.a * alpha;
            graphic.color = color;
        }
    }
}
