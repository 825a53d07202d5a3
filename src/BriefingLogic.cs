using System.Collections;
using UnityEngine;

/// <summary>Briefing panel: typed message with a mark per briefing type; hides itself after time when one is given.</summary>
public class BriefingLogic : MonoBehaviour
{
    public GameObject panel;
    public UIAnimationTypewriter text;
    /// <summary>One mark per BriefingTypeEnum value.</summary>
    public GameObject[] typeMarks = new GameObject[0];

    private Coroutine hide;

    public void StartBriefing(BriefingTypeEnum type, string message, float time)
    {
        panel.SetActive(true);
        for (int i = 0; i < typeMarks.Length; i++)
        {
            typeMarks[i].SetActive(i == (int)type);
        }
        text.StartEffect(message);
        if (hide != null)
        {
            StopCoroutine(hide);
            hide = null;
        }
        if (time > 0)
        {
            hide = StartCoroutine(HideAfter(time));
        }
    }

    IEnumerator HideAfter(float time)
    {
        yield return new WaitForSeconds(time);
        HideBriefingMessage();
    }

    public void HideBriefingMessage()
    {
        panel.SetActive(false);
    }
}
