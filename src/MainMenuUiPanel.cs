/*
 * Describes one main-menu panel and shows or hides its GameObject along with extra panels, opening
 * an attached viewer window on open. A panel flagged IgnoreHidding changes only when force is
 * true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

[System.Serializable]
public class MainMenuUiPanel
{
    public GameObject Panel;
    public bool isMainPanel;
    public bool IgnoreHidding;
    public bool HideTopPanel;
    public BaseViewer viewer;
    [Header("Panels will be showed with this panel")]
    public List<GameObject> AdditionPanels;

    [HideInInspector]
    public CanvasGroup canvasGroup;

    /// <summary>
    /// Extra panels are switched on with the panel but are never switched off by it.
    /// </summary>
    public void PanelState(bool state, bool force = false)
    {
        if (!IgnoreHidding || force)
        {
            if(Panel.gameObject.activeSelf != state)
                Panel.gameObject.SetActive(state);

            if (state)
            {
                foreach(var panel in AdditionPanels)
                    panel.gameObject.SetActive(state);
            }
        }
    }

    public void OpenPanel(bool force = false)
    {
        PanelState(true, force);
        // The viewer is optional; without one only the GameObject is shown.
        if (viewer)
        {
            viewer.OpenWindow();
        }
    }

    public void ClosePanel(bool force = false)
    {
        PanelState(false, force);
    }

    public string GetPanelId()
    {
        return Panel.name;
    }

    public bool GetPanelState()
    {
        return Panel.activeSelf;
    }

    public bool IsMainPanel()
    {
        return isMainPanel;
    }
}
