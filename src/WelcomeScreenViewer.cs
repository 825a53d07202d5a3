/*
 * Toggles between two first-run windows: each Show method deactivates the other window before
 * activating its own, so these calls leave at most one of them shown.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>First-run windows: the benchmark message, then the tutorial welcome.</summary>
public class WelcomeScreenViewer : SingletonObject<WelcomeScreenViewer>
{
    public GameObject benchmarkWindow;
    public Text benchmarkMessageText;
    public GameObject tutorialWelcomeWindow;

    public void ShowBenchmarkWindow()
    {
        tutorialWelcomeWindow.SetActive(false);
        benchmarkWindow.SetActive(true);
    }

    public void ShowTutorialWelcomeWindow()
    {
        benchmarkWindow.SetActive(false);
        tutorialWelcomeWindow.SetActive(true);
    }
}
