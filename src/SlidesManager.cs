/*
 * Shows slides in a window one at a time. Each slide locks clicks for 5 seconds while a rotator is
 * visible, then shows a next label and accepts a click. Open hides every slide and shows the
 * first; after the last slide, a click closes the window.
 */
using UnityEngine;

public class SlidesManager : SingletonObject<SlidesManager>
{
    public GameObject window;
    public GameObject[] slides;
    public GameObject rotator;
    public GameObject nextLable;

    int currentSlide;
    TimedUpdate timer;
    bool clickable;

    void Start()
    {
        window.SwitchActive(false);
    }

    void Update()
    {
        // The timer is driven from Update and clears itself when it fires.
        if (timer != null)
        {
            timer.Update();
        }
    }

    public void Open()
    {
        foreach (GameObject slide in slides)
        {
            slide.SwitchActive(false);
        }

        window.SwitchActive(true);

        currentSlide = 0;
        Next();
    }

    void Next()
    {
        // currentSlide already points one past the shown slide, so this hides the previous one.
        if (currentSlide != 0)
        {
            slides[currentSlide - 1].SwitchActive(false);
        }

        if (currentSlide < slides.Length)
        {
            slides[currentSlide].SwitchActive(true);
            currentSlide++;

            rotator.SwitchActive(true);
            nextLable.SwitchActive(false);
            clickable = false;

            timer = new TimedUpdate(5f, delegate
            {
                rotator.SwitchActive(false);
                nextLable.SwitchActive(true);
                clickable = true;
                timer = null;
            });
        }
        else
        {
            // Reached only on a click after the final slide's timer has fired.
            End();
        }
    }

    void End()
    {
        window.SwitchActive(false);
    }

    public void Click()
    {
        if (clickable)
        {
            Next();
        }
    }
}
