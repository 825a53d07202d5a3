/*
 * Extends the base window manager with game-specific checks around opening windows and going back.
 * OpenWindow toggles topPanel by the target panel's HideTopPanel, aborts when a quality mismatch
 * triggers a main-menu reload, and for Upgrades and Artillery picks the first filled ship slot
 * when the current one is empty, then hands over to the base. The shop methods open the "IAP Shop"
 * window, then select a tab in donatePanelManager by a configured index.
 */
using Bralavik;
using UnityEngine;

public class MainMenuWindowsManager : MainMenuWindowsBase
{
    public GameObject topPanel;

    [Space(10)]
    public PanelManager donatePanelManager;
    /// <summary>
    /// Tab indices in donatePanelManager used by the shop-opening methods.
    /// </summary>
    public int buyHardIndex = 0;
    public int buyPremiumIndex = 2;
    public int buySoftIndex = 3;
    public int buyChestIndex = 4;
    public int buyRouletteIndex = 5;

    public override void OpenWindow(string name)
    {
        // While a forced-update message is shown, no window can be opened.
        if(UpdateNotificatorController.forceUpdateMessage) return;
        foreach (var ui in PanelsList)
        {
            if(ui == null || ui.Panel == null) continue;
            if (ui.GetPanelId() == name)
            {
                topPanel.SwitchActive(!ui.HideTopPanel);
                break;
            }
        }
        if (CheckQuality()) return;
		if(SingletonObject<ShipSlotViewer>.Instance != null)
		{
		    if ((name == "Upgrades") || (name == "Artillery"))
		    {
		        // Example: if the current slot is empty, slot 0 is empty and slot 1 holds an item,
		        // slot 1 becomes current; if every slot is empty nothing changes.
		        if (SingletonObject<ShipSlotManager>.Instance.CurrentSlot.Item == null)
		        {
		            for (int i = 0; i < SingletonObject<ShipSlotManager>.Instance.Slots.Length; i++)
		            {
		                if (SingletonObject<ShipSlotManager>.Instance.Slots[i].Item != null)
		                {
		                    SingletonObject<ShipSlotViewer>.Instance.SwitchCurrentSlot(i);
		                    break;
		                }
		            }
		        }
		            
		    }
		}
        
        if (name == "Artillery")
        {
            Debug.Log("ClickToArtillery");
            HangarTutorialViewer.Instance.ClickToArtillery();
        }
		base.OpenWindow(name);

        if(SingletonObject<Tooltip>.Instance != null)
		    SingletonObject<Tooltip>.Instance.Close();	
    }
	

	/// <summary>
	/// Forwards with force = false; the base class's own recursive GoMain() call also reaches the
	/// override below through virtual dispatch.
	/// </summary>
	public void GoMain()
	{
		GoMain(false);
	}    

	public override void GoMain(bool force)
	{
        topPanel.SwitchActive(true);
        if (CheckQuality()) return;
        // Going back cancels any matchmaking that is in progress.
        if(SingletonObject<Matchmaking>.Instance.MatchmakingIsProgress)
        {
            SingletonObject<Matchmaking>.Instance.CancelMatchmaking();
        }

        SingletonObject<ShipSlotViewer>.Instance.UpdateViewer();
        base.GoMain(force);
    }

	public override void OpenBuyHard()
	{
		OpenWindow("IAP Shop");
		donatePanelManager.OpenPanel(buyHardIndex);
	}

	public override void OpenBuySoft()
	{
		OpenWindow("IAP Shop");
		donatePanelManager.OpenPanel(buySoftIndex);
	}

	public override void OpenBuyPremium()
	{
		OpenWindow("IAP Shop");
		donatePanelManager.OpenPanel(buyPremiumIndex);
	}

	public override void OpenChests()
	{
		OpenWindow("IAP Shop");
		donatePanelManager.OpenPanel(buyChestIndex);
	}

	public override void OpenRoulette()
	{
		OpenWindow("IAP Shop");
		donatePanelManager.OpenPanel(buyRouletteIndex);
	}
	
	public override void OpenFeedback()
	{
		Application.OpenURL(Constants.Instance.FeedbackURL());
	}

    /// <summary>
    /// On a mismatch between the active quality level and the saved one, it applies the saved level
    /// and reloads the main menu, returning true so callers abandon the navigation.
    /// </summary>
    private bool CheckQuality()
    {
        if (QualitySettings.GetQualityLevel() != Settings.Instance.Quality)
        {
            QualitySettings.SetQualityLevel(Settings.Instance.Quality);
			if(IAPManager.Instance)
			{
	            IAPManager.Instance.StartPurchaseEffect();
			}
            SceneManager.Instance.LoadMainMenu();
            return true;
        }
        return false;
    }
}
