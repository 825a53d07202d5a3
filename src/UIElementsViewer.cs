/*
 * Holds the battle HUD panels and switches them on request, hiding the point, map, ship and fire
 * panels at Start. Update keeps the player info panel and ship controls hidden on every frame
 * while their flags are false, so they appear only through the setters.
 */
using UnityEngine;

public class UIElementsViewer : MonoBehaviour 
{
	public static UIElementsViewer Instance;
	public GameObject PointScorePanel;
	public GameObject ShipControls;
	public GameObject Map;
	public GameObject PointPanel;
	public GameObject ButtonsFire;
	public GameObject SniperButton;
	public GameObject ShootButton;
    public GameObject ShootButton1;
    public GameObject ShootButton2;
	public GameObject ShipPanel;
	public GameObject PlayerInfoPanel;
	public GameObject BriefingPanel;
	bool PlayerInfoPanelShowFlag = false;
	bool ShipControlsShowFlag = false;
	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		PointScorePanel.SetActive(false);
		Map.SetActive(false);
		PointPanel.SetActive(false);
		SniperButton.SetActive(false);
		ShootButton.SetActive(false);
        ShootButton1.SetActive(false);
        ShootButton2.SetActive(false);
		ShipPanel.SetActive(false);
		ButtonsFire.SetActive(false);
	}
	void Update()
	{
		if (!PlayerInfoPanelShowFlag) 
		{
			PlayerInfoPanel.SetActive(false);
		}
		if (!ShipControlsShowFlag) 
		{
			ShipControls.SetActive(false);	
		}
	}
	public void setActivePointScorePanel(bool active) 
	{
		PointScorePanel.SetActive(active);	
	}

	/// <summary>
	/// Showing sets the flag, and nothing here clears it, so Update stops forcing the controls off
	/// after the first show.
	/// </summary>
	public void setActiveShipControls(bool active) 
	{
		if (active) 
		{
			ShipControlsShowFlag = true;
			ShipControls.SetActive(active);	
		} 
		else 
		{
			ShipControls.SetActive(active);
		}
	}
	public void setActivePlayerInfoPanel(bool active) 
	{
		// The flag follows every request; the panel is switched only on a real change.
		PlayerInfoPanelShowFlag = active;
		if (active != PlayerInfoPanel.activeSelf) 
		{
			PlayerInfoPanel.SetActive(active);
		}
	}
	/// <summary>
	/// Moves the briefing panel up by AddY world units; a negative value moves it down.
	/// </summary>
	public void BriefingPanelVerticalPositionChange(int AddY)
	{
		BriefingPanel.transform.position += Vector3.up*AddY;
	}
	/// <summary>
	/// Leaves the ButtonsFire container as it is.
	/// </summary>
	public void setActiveAllFireButtons(bool active) 
	{
		Debug.Log("setActiveAllFireButtons = "+active);
		SniperButton.SetActive(active);
		ShootButton.SetActive(active);
        ShootButton1.SetActive(active);
        ShootButton2.SetActive(active);
	}

	public void setActiveSniperButton(bool active) 
	{
		Debug.Log("setActiveSniperButton = "+active);
		SniperButton.SetActive(active);
	}

	/// <summary>
	/// Needs a local player with an EquipmentController. The shared fire container is enabled even
	/// when this button is being hidden.
	/// </summary>
	public void setActiveShootButton(bool active) 
	{
		Debug.Log("setActiveShootButton = "+active);
		Debug.Log("HudManager.Instance.CurrentHudMode = "+ SingletonObject<HudManager>.Instance.CurrentHudMode);
		EquipmentController equipmentController= SingletonObject<NetworkManager>.Instance.LocalPlayer.GetComponent<EquipmentController>(); 
		equipmentController.ActivateMainCannonAimongHUDDecals();

		ButtonsFire.SetActive(true);
		ShootButton.SetActive(active);
	}

    /// <summary>
    /// Like setActiveShootButton, this always enables the fire container, but skips the equipment
    /// call.
    /// </summary>
    public void setActiveShootButton1(bool active)
    {
        ButtonsFire.SetActive(true);
        ShootButton1.SetActive(active);  
    }

    public void setActiveShootButton2(bool active)
    {
        ButtonsFire.SetActive(true);
        ShootButton2.SetActive(active);  
    }
}
