/*
 * Reveals a string on the sibling Text over time: StartEffect stores it and clears the text, and
 * each Update shows a longer prefix until the whole string is shown.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Types a text into its Text letter by letter.</summary>
public class UIAnimationTypewriter : MonoBehaviour
{
    public float charsPerSecond = 40f;

    private Text text;
    private string fullText;
    private float typed;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    public void StartEffect(string value)
    {
        fullText = value;
        typed = 0f;
        text.text = string.Empty;
    }

    void Update()
    {
        if (fullText == null)
        {
            return;
        }
        typed += charsPerSecond * Time.deltaTime;
        // typed keeps its fractions. At 40 characters per second and 0.016 s frames it reaches
        // 0.64 after one frame and 1.28 after the second, so the first character appears on the
        // second frame.
        int count = Mathf.Min(fullText.Length, Mathf.FloorToInt(typed));
        text.text = fullText.Substring(0, count);
        if (count == fullText.Length)
        {
            fullText = null;
        }
    }
}
