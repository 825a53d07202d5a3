/*
 * One shared tooltip. Show sizes it by text length, moves it to the target, sets its pivot so it
 * sits off a chosen corner, and fills the label, by default through localization by key. It then
 * fades in, holds for the longer of the delay and text length over ten seconds, fades out and
 * deactivates. Click and Close start the fade-out early. Every timing uses unscaled time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Tooltip : SingletonObject<Tooltip>
{
    public string text;
    public float delay = 3;
    public Text lable;

    public AudioClip sound;

    private CanvasGroup canvasGroup;
    private ContentSizeFitter csf;

    /// <summary>
    /// The tooltip starts hidden. The fitter on the label is cached for the relayout in
    /// TooltipShowAnimation.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        canvasGroup = GetComponent<CanvasGroup>();
        gameObject.SwitchActive(false);
        csf = lable.transform.GetComponent<ContentSizeFitter>();
    }

    /// <summary>
    /// Clears activeSelf too, so if a parent is switched off, the tooltip stays hidden when the
    /// parent comes back.
    /// </summary>
    public void OnDisable()
    {
        gameObject.SetActive(false);
    }

    public void Show(int timedelay, string settext, Transform target, TooltipStarter.Align align, bool localized = true)
    {
        delay = timedelay;
        text = settext;
        // Measures the text as passed, which is the key when localized. Over 100 characters it is
        // 600 wide with a 560 label; otherwise 300 and 260, leaving 20 on each side.
        if (text.Length > 100)
        {
            lable.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 560);
            (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 600);
        }
        else
        {
            lable.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 260);
            (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300);
        }
        // Pivots just outside 0 to 1 offset the box by 5 percent of its size. top_right, for
        // example, puts the box's lower-left just past the target so it extends up and right.
        // Other Align values keep the previous pivot.
        switch (align)
        {
            case TooltipStarter.Align.top_right:
                
                (transform as RectTransform).pivot = new Vector2(-0.05f, -0.05f);
                break;
            case TooltipStarter.Align.top_left:
                (transform as RectTransform).pivot = new Vector2(1.05f, -0.05f);
                break;
            case TooltipStarter.Align.bottom_left:
                (transform as RectTransform).pivot = new Vector2(1.05f, 1.05f);
                break;
            case TooltipStarter.Align.bottom_right:
                (transform as RectTransform).pivot = new Vector2(-0.05f, 1.05f);
                break;
        }

        transform.position = target.position;
        if (lable)
        {
            if (localized)
                lable.text = I2.Loc.ScriptLocalization.Get(text);
            else
                lable.text = settext;
        }
        // Turning the object off stops its running coroutines, so an earlier show or hide cannot
        // interfere with this one.
        gameObject.SetActive(true);
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        StopCoroutine("TooltipShowAnimation");
        // The hold is the longer of the delay and the text length over ten: delay 3 with 50
        // characters holds 5 seconds.
        StartCoroutine("TooltipShowAnimation", Mathf.Max(delay, lable.text.Length / 10f));
    }
    public void Click()
    {
        // Clicks on a hidden tooltip do nothing.
        if (!gameObject.activeSelf)
            return;
        StopCoroutine("TooltipShowAnimation");
        StopCoroutine("TooltipHideAnimation");
        StartCoroutine("TooltipHideAnimation");
    }

    private IEnumerator TooltipShowAnimation(float time)
    {
        canvasGroup.alpha = 0;

        // The fitter is turned off and on across two frame ends, so the size is laid out again
        // after the new text and width, while alpha 0 keeps the box invisible.
        yield return new WaitForEndOfFrame();
        csf.enabled = false;
        yield return new WaitForEndOfFrame();
        csf.enabled = true;

        while (canvasGroup.alpha < 1)
        {
            // Alpha rises 5 per second, so the fade-in takes about 0.2 seconds.
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, 1, 5 * Time.unscaledDeltaTime);
            yield return null;
        }
        if (sound)
            SingletonObject<SoundManager>.Instance.PlayOneSound(sound);

        // Unscaled too, so the tooltip hides on time while the game is paused.
        yield return new WaitForSecondsRealtime(time);
        StartCoroutine("TooltipHideAnimation");
    }

    private IEnumerator TooltipHideAnimation()
    {
        while (canvasGroup.alpha > 0)
        {
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, 0, 5 * Time.unscaledDeltaTime);
            yield return null;
        }
        // Deactivating also triggers OnDisable, which sets the object inactive once more.
        gameObject.SetActive(false);
    }

    public void Close()
    {
        Click();
    }
}
