/*
 * Keeps a back-navigation stack of menu panel ids and switches which of the configured panels is
 * visible. OpenWindow plays a sound, pushes non-main ids onto the stack, swaps the back-button
 * icon and calls OpenPanel, which closes or opens the other listed panels and fades the target in
 * with a coroutine. GoMain pops the stack to return to the previous window, or opens "MainMenu"
 * when the stack is empty or force is set. Separately, FadeOut and FadeIn set a state that Update
 * turns into a global shader alpha over menuPanelFadeTime seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuWindowsBase : SingletonObject<MainMenuWindowsBase>
{
    private MainMenuUiPanel _currentPanel;
    public const float FADEOUTSPEED = 1f;
	
	public event Action<string> OnWindowOpenEvent;
	public event Action OnAllWindowsClosed;

	[Header("Menu button")]
	public Image backButtonImage;
	public Sprite settingsIcon;
	public Sprite backIcon;

	[Header("Sounds")]
    public bool soundEnabled;
	public AudioClip soundWindowOpen;
	public AudioClip soundWindowClose;

	/// <summary>
	/// Lets the main panel appear at full alpha without a fade the first time it is opened;
	/// OpenPanel clears it after that.
	/// </summary>
	protected bool firstLoad = true;	
	/// <summary>
	/// Panel ids for back navigation; "MainMenu" is never pushed, so an empty stack means going
	/// back lands on the main menu.
	/// </summary>
	protected Stack<string> windowsStack;
	/// <summary>
	/// Global UI alpha moved by Update between 0 and 1 and written to _UIColorAlpha.
	/// </summary>
	private float alpha = 1;

	[Space(10)]
	public List<MainMenuUiPanel> PanelsList;
	private CanvasGroup mainCanvas;

	protected override void Awake ()
	{
		base.Awake ();
		windowsStack = new Stack<string>();

		foreach(var panel in PanelsList)
		{
			if(panel.Panel == null)	continue;
			panel.canvasGroup = panel.Panel.gameObject.GetComponent<CanvasGroup>();
			// Sets the panel's local x to 0 and keeps y and z, so every panel sits at x = 0 of its
			// parent wherever it was placed in the scene.
			var currentPos = panel.canvasGroup.transform.localPosition;
			currentPos.x = 0;
			panel.canvasGroup.transform.localPosition = currentPos;
		}

		// Panels are force-closed first so GoMain starts from a known state; with an empty stack
		// it opens MainMenu.
		CloseAllPanels(true);
		soundEnabled = true;
		GoMain();
		mainCanvas = GetComponent<CanvasGroup>();
		 
		// This changes the shared default UI material, which is why OnDestroy puts UI/Default
		// back.
		Canvas.GetDefaultCanvasMaterial().shader = Shader.Find("UI/Default_Alpha");
		Shader.SetGlobalFloat("_UIColorAlpha", 1.0f);
	}

	public static float menuPanelFadeMin;

    public virtual void CloseAllPanels (bool force = true)
    {
        foreach(MainMenuUiPanel panel in PanelsList)
        {
            if(panel.Panel != null) panel.ClosePanel(force);
        }
    }
	
	private static float menuPanelFadeTime = 0.5f;

	/// <summary>
	/// Linear search that skips entries without a Panel; it logs an error and returns null when no
	/// id matches, which OpenPanel turns into an exception.
	/// </summary>
	public virtual MainMenuUiPanel GetPanelById(string panelId)
	{
		foreach(MainMenuUiPanel panel in PanelsList)
		{
			if(panel.Panel != null)
				if(panel.GetPanelId() == panelId)
					return panel;
		}

		Debug.LogError("Cant find ui panel by name: " + panelId);
		return null;
	}
	
	/// <summary>
	/// Raises alpha from 0 by 0.06 per step with 0.01 s waits: after 16 steps it is 0.96, the 17th
	/// reaches 1.02 and ends the loop, then it is clamped to exactly 1.
	/// </summary>
	IEnumerator FadeIn(string panelId)
	{
        foreach(MainMenuUiPanel panel in PanelsList)
        {
            if(panel.Panel != null)
            {
                if(panel.GetPanelId() == panelId)
                {
                    panel.canvasGroup.alpha = 0;
                    while(panel.canvasGroup.alpha < 1)
                    {
                        yield return new WaitForSeconds(0.01f);
                        panel.canvasGroup.alpha += 0.06f;
                    }
                    panel.canvasGroup.alpha = 1;
                    break;
                }
            } 
        }
        yield return null;
	}

	public virtual MainMenuUiPanel OpenPanel(string panelId, bool closeAllOtherPanels = true, bool fadeOut = true, bool force = false)
	{
	    // A null or empty id is ignored and returns null, unlike an unknown id, which throws.
	    if (string.IsNullOrEmpty(panelId))
	    {
	        return null;
	    }

	    var panel = GetPanelById(panelId);
	    if (panel == null)
	    {
	        throw new NullReferenceException("Currend panel by ID: " + panelId + " is null");
	    }

	    foreach (MainMenuUiPanel ui in PanelsList)
	    {
	        if(ui.Panel == null) continue;
            // With closeAllOtherPanels, every other panel is closed unless it is listed in the
            // target's AdditionPanels, in which case it is opened alongside; without the flag,
            // other panels are left as they are.
            if (ui.GetPanelId() != panelId && closeAllOtherPanels)
	        {
	            bool additionPanel = false;
                foreach(GameObject additional in panel.AdditionPanels)
                    if(additional.gameObject == ui.Panel.gameObject)
                    {
                        ui.OpenPanel(force);
                        additionPanel = true;
                    }
	            if (!additionPanel)
	            {
                    ui.ClosePanel(force);
	            }
	        }
	        else if (ui.GetPanelId() == panelId)
	        {
                // The main panel skips the fade only on its first open; later opens, and all other
                // panels, fade in from alpha 0.
                if(ui.isMainPanel && firstLoad)
                {
                    ui.canvasGroup.alpha = 1;
                    firstLoad = false;
                }else
                {
                    StartCoroutine(FadeIn(ui.GetPanelId()));
                }

                ui.OpenPanel(force);
	            // OpenWindow uses this to ignore reopening the shown panel, and GoMain uses it to
	            // skip a stack entry equal to what is shown.
	            _currentPanel = ui;
            }
        }

	    return panel;
	}

	public virtual MainMenuUiPanel GetCurrentPanel()
	{
		return _currentPanel;
	}

	public virtual void OpenWindow(string name)
	{
		// The sound plays before the already-current check, so it is heard even when nothing else
		// happens.
		if(soundEnabled && SingletonObject<SoundManager>.Instance != null)
		{
			if(name == "MainMenu")
				SingletonObject<SoundManager>.Instance.PlayOneSound(soundWindowClose);
			else
				SingletonObject<SoundManager>.Instance.PlayOneSound(soundWindowOpen);
		}

		if(_currentPanel != null && _currentPanel.GetPanelId() == name)
				return;

		// Example: opening A and then B from the main menu leaves the stack as [A, B] with B on
		// top.
		if(!name.Equals ("MainMenu"))
			windowsStack.Push(name);

		if(backButtonImage!=null && settingsIcon!=null && backIcon!=null)
			backButtonImage.sprite = name=="MainMenu" ? settingsIcon : backIcon;

		OpenPanel(name);
		if (name != "MainMenu")
		{
		    HangarTutorialViewer.Instance.HideArrowMessage();
		}
		if (OnWindowOpenEvent != null)
			OnWindowOpenEvent(name);
	}
	
	/// <summary>
	/// Stack.Pop throws InvalidOperationException when the stack is empty.
	/// </summary>
	public virtual void ForgetLast()
	{
		windowsStack.Pop();
	}
	
	public virtual void GoMain(bool force = false)
	{
		// The check runs after a 0.1 delay so it sees the panel chosen below, and the event fires
		// only if a main panel ended up current.
		this.Invoke(() => {
			if (_currentPanel != null && _currentPanel.isMainPanel && OnAllWindowsClosed != null)
				OnAllWindowsClosed();
		}, 0.1f);

		if(force)
		{
			windowsStack.Clear();
			OpenWindow("MainMenu");
			return;
		}

		if(windowsStack.Count > 0)
		{
			// OpenWindow pushes what it opens, so the top is usually the shown panel. Example:
			// stack [A, B] showing B pops B and recurses, then pops A and opens it, which pushes A
			// again and leaves [A]; one more GoMain empties the stack and opens MainMenu.
			if(_currentPanel!=null && windowsStack.Peek() == _currentPanel.GetPanelId()) {
				windowsStack.Pop();
				GoMain();
			}else
				OpenWindow(windowsStack.Pop());			
		}else
			OpenWindow("MainMenu");		
	}
	
	/// <summary>
	/// Shop and feedback hooks do nothing here; a subclass supplies the behaviour.
	/// </summary>
	public virtual void OpenBuyHard()
	{
	}

	public virtual void OpenBuySoft()
	{
	}

	public virtual void OpenBuyPremium()
	{
	}
    
	public virtual void OpenChests()
	{
	}
	
	public virtual void OpenRoulette()
	{
	}
	
	public virtual void OpenFeedback()
	{
	}

	protected virtual void Update()
	{
        // Escape on the main panel asks for confirmation before quitting the application.
        if(_currentPanel.IsMainPanel() && Input.GetKeyDown(KeyCode.Escape))
        {
            SingletonObject<MessageBoxManager>.Instance.ShowRequestMessage(I2.Loc.ScriptLocalization.Get("common/WARNING"), I2.Loc.ScriptLocalization.Get("common/EXIT_REQUEST"), () => {
                Application.Quit();
            });
        }
		
		if(fadingState == FadingState.fading)
		{
			// With menuPanelFadeTime 0.5, alpha drops by 2 per second, so a full fade from 1 takes
			// 0.5 s; at 0 the state becomes invisible and Update stops writing the shader value.
			alpha -= Time.deltaTime / menuPanelFadeTime;
			if(alpha <= 0)
			{
				alpha = 0;
				fadingState = FadingState.invisible;
			}
			Shader.SetGlobalFloat("_UIColorAlpha", alpha);
		}else if(fadingState == FadingState.showing)
		{
			alpha += Time.deltaTime / menuPanelFadeTime;
			if(alpha >= 1)
			{
				alpha = 1;
				fadingState = FadingState.visible;
			}
			Shader.SetGlobalFloat("_UIColorAlpha", alpha);
		}
	}

	protected void OnDestroy()
	{
		
		Canvas.GetDefaultCanvasMaterial().shader = Shader.Find("UI/Default");
	}
	
	/// <summary>
	/// In visible and invisible Update leaves the shader alpha alone; fading and showing move it
	/// toward 0 or 1.
	/// </summary>
	private enum FadingState { visible, fading, invisible, showing}
	private FadingState fadingState = FadingState.visible;
	/// <summary>
	/// Only the state is set here; Update animates from the current alpha, so reversing a fade
	/// midway carries on from where it stopped.
	/// </summary>
	public void FadeOut()
	{
		fadingState = FadingState.fading;
	}
	
	public void FadeIn()
	{
		fadingState = FadingState.showing;
	}
}
