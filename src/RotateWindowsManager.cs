/*
 * Shows one of several pop-up windows inside a shared parent, either by name or by a random roll.
 * Opening sends the main menu to its main state, activates the parent, and keeps only the chosen
 * window active. The chosen window is stored in currentWindow, which CloseWindow needs.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateWindowsManager : SingletonObject<RotateWindowsManager>
{
    public static bool firstInit = true;

    public GameObject parentWindow;

    public RotateWindowInfo[] rotateWindows;

    private RotateWindowBase currentWindow = null;

    public virtual void OpenWindowByName(string name, bool force = false)
    {
        // Matches on the GameObject name; with no match, nothing opens.
        RotateWindowInfo info = rotateWindows.FirstOrDefault(w => w.window.gameObject.name == name);
        RotateWindowBase window = info != null ? info.window : null;
        if (window != null)
        {
            // With force, IsAvailable is skipped.
            if ((force) || (!force && window.IsAvailable()))
                OpenWindow(window);
        }
    }
    public virtual void OpenRotateWindow()
    {
        // firstInit picks the flag that filters entries: availableFirstRun when true,
        // availableBattleExit otherwise.
        IEnumerable<RotateWindowInfo> availableWindows = rotateWindows.Where(w => firstInit ? w.availableFirstRun : w.availableBattleExit);
        foreach (RotateWindowInfo w in availableWindows)
        {
            // Entries roll one at a time in array order, and the first success wins.
            // Random.Range(0, 100) returns 0 to 99, so showChance 50 passes on 51 of 100 rolls,
            // and 0 still passes on 1.
            if (Random.Range(0, 100) <= w.showChance && w.window.IsAvailable())
            {
                OpenWindow(w.window);
                return;
            }
        }
    }
    /// <summary>
    /// Must follow an OpenWindow call, because it calls into currentWindow.
    /// </summary>
    public virtual void CloseWindow()
    {
        parentWindow.gameObject.SwitchActive(false);
        currentWindow.CloseWindow();
        currentWindow = null;
    }

    protected virtual void OpenWindow(RotateWindowBase window)
    {
        SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
		parentWindow.gameObject.SwitchActive(true);
        currentWindow = window;
        foreach (RotateWindowInfo w in rotateWindows)
            w.window.gameObject.SwitchActive(w.window.name == window.name);
        window.OpenWindow();
    }
}
