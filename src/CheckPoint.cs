/*
 * Runs one capturable zone in a team mode. About once a second it counts living players of each
 * team within PointRange and moves a shared capture score between -10 (red) and +10 (blue) toward
 * the team with more players. While a team owns the zone, that team gains score every few seconds.
 * Only the master client turns a full score into an ownership change; it publishes the new status
 * as a player custom property, and clients apply it in OnPhotonPlayerPropertiesChanged. Colours,
 * the minimap decal and the blinking mark follow the score and the status.
 */
using UnityEngine;
using System.Collections;
using Photon;
using PathologicalGames;
using UnityEngine.UI;

public class CheckPoint : Photon.MonoBehaviour 
{
	/// <summary>
	/// In Epicenter mode ChangeStatus copies this point's status to the child and calls the child's
	/// ChangeStatus, so a chain of linked points changes together.
	/// </summary>
	public CheckPoint ChildCheckPoint;
	public GameObject CheckPointMark;
    public UIAnimationAlpha animationAlpha;
    public Image MarkIcon;
	
	/// <summary>
	/// Start disables the point when the running game mode differs from this one.
	/// </summary>
	public GameModeEnum PointGameMode = GameModeEnum.TeamDeathmatch;
	/// <summary>
	/// Radius in world units used for counting players, finding the capturing player and testing
	/// whether the local player is inside.
	/// </summary>
	public float PointRange = 100f;
	
	private Renderer rend;
	public Color neutralColor;
	public Color alliedColor;
	public Color enemyColor;
	
	public PointStatus Status = PointStatus.Neutral;

	private int CapturePoint;
	
	public string PointName;
	public int DecalIndex;
	
	ExitGames.Client.Photon.Hashtable h = new ExitGames.Client.Photon.Hashtable();
	/// <summary>
	/// Start appends the photon view ID to both keys, so each point has its own entry in the shared
	/// player properties.
	/// </summary>
	string PointStatusKey = "PointStatus";
	string PointForCaptureKey = "PFCK";

	/// <summary>
	/// Seconds since the last score award; reset on an ownership change so a new owner waits the
	/// full ADD_SCORE_TIME.
	/// </summary>
	private float PointTimer;
	private const float ADD_SCORE_TIME = 7f;
	/// <summary>
	/// Points added per award: COUNT normally, EPICENTER_COUNT in Epicenter mode.
	/// </summary>
	private const int COUNT = 5;
	private const int EPICENTER_COUNT = 2;
	/// <summary>
	/// Seconds between capture steps. Each step moves PointForCaptureTeam by one, so a neutral
	/// point at 0 needs about 10 steps to reach ±10, and an owned point needs about 20 to flip.
	/// </summary>
	private const float CAPTURE_SPEED = 1f;

	/// <summary>
	/// Capture score in [-10, 10]: negative leans red, positive leans blue, and ±10 means fully
	/// captured.
	/// </summary>
	private int PointForCaptureTeam;
	private float TimerForCapture;
	private float CheckPlayersInTimer;
	/// <summary>
	/// Set by CheckPlayersIn: true for the team with strictly more living players in range, and
	/// both false on a tie.
	/// </summary>
	private bool ForRed;
	private bool ForBlue;

	private void Start ()
	{
		// Set before the mode check, so a disabled point still reports the local player as
		// outside.
		OutPoint = true;
		if(NetworkManager.Instance.CurrentMode != PointGameMode)
		{
			gameObject.SetActive(false);
			return;
		}
		CheckPointManager.instance.addPoint(this);

	    animationAlpha = CheckPointMark.GetComponent<UIAnimationAlpha>();
        MarkIcon = CheckPointMark.GetComponentInChildren<Image>();

        DecalIndex = MiniMap.Instance.GetPointDecalNumber();
		MiniMap.Instance.ShowPointOnMap(this);

		rend = GetComponent<Renderer>();
		rend.material.color = neutralColor;

		PointStatusKey = PointStatusKey + photonView.viewID;
		PointForCaptureKey = PointForCaptureKey + photonView.viewID;

	}

	/// <summary>
	/// OutPoint is false only while the local player is alive inside a point their team does not
	/// own; isBlocked is then true when their team lacks the majority there.
	/// </summary>
	public bool OutPoint { get; private set; }
	public bool isBlocked { get; private set; }

	private void Update ()
	{
		if (PhotonReconnector.IsTryingToReconnect) return;
        if (!NetworkObjectManager.instance.GameHasBegun) return;
		
		CheckPlayersInTimer += Time.deltaTime;
		
	
		// Player counting and the local in-zone state are refreshed about once a second, not every
		// frame.
		if(CheckPlayersInTimer > 1f)
		{
			
			CheckPlayersIn();
			CheckPlayersInTimer = 0f;
			
			if(isPlayerIn())
			{
				if((Status == PointStatus.Blue && NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Blue) || (Status == PointStatus.Red && NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Red))
				{
					OutPoint = true;
					isBlocked = false;
				} 
				else
				{
					OutPoint = false;

					if(NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Blue && ForBlue)
						isBlocked = false;
					if(NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Red && ForRed)
						isBlocked = false;

					if(NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Blue && !ForBlue)
						isBlocked = true;
					if(NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Red && !ForRed)
						isBlocked = true;

					// The shared fill panel shows progress only when the local player's team is
					// the one advancing.
					if(!isBlocked)
						CheckPointManager.instance.UpdateFillPanel(PointForCaptureTeam);
				}
			} else {
				OutPoint = true;
				isBlocked = false;
			}
		}
		
		
		
		// Scoring has no master-client check and runs wherever Update runs; e.g. a red-owned point
		// outside Epicenter adds 5 to RedPointCount about every 7 s.
		if(Status != PointStatus.Neutral)
		{
			PointTimer += Time.deltaTime;
			if(PointTimer > ADD_SCORE_TIME)
			{
				PointTimer = 0f;		
				AddScoreToTeam(Status);
			}	
		}
		
		// Progress moves only while one side holds the majority. On a tie or an empty zone the
		// score stays where it is and the mark stops blinking.
		if(ForRed || ForBlue)
		{
			TimerForCapture += Time.deltaTime;
			if(TimerForCapture > CAPTURE_SPEED)
			{
					if(ForRed)
					{
						// The mark blinks while the score can still move and stops once it sits at
						// the team's limit.
						if(PointForCaptureTeam > -10)
						{
                            PointBlinking(true);
                            PointForCaptureTeam--;
						}
                        else
						    PointBlinking(false);
					}
					if(ForBlue)
					{
						if(PointForCaptureTeam < 10)
						{
                            PointBlinking(true);
                            PointForCaptureTeam++;
						}
                        else
						    PointBlinking(false);
					}
				TimerForCapture = 0f;
				PointColoring();
				// Only the master client decides ownership, so status changes come from one place
				// and reach other clients through ChangeStatus's property update.
				if(PhotonNetwork.isMasterClient)
					CheckForChangeStatus();
			}
		}else{
            PointBlinking(false);
            PointColoring();
        }
	}

    private void PointBlinking(bool active)
    {
        animationAlpha.enabled = active;
    }

	public void ChangePointMarkColor(Color color) {
	    animationAlpha.DefaultColor = color;
	    MarkIcon.color = color;
	}

    private void PointColoring()
    {
        CheckPointManager.instance.PointColoring(PointForCaptureTeam, this);
    }
	
	private void AddScoreToTeam(PointStatus status)
	{
		int count = NetworkManager.Instance.CurrentMode == GameModeEnum.Epicenter ? EPICENTER_COUNT : COUNT;
		// Neutral status adds nothing.
		switch (status)
		{
			case PointStatus.Blue:
				CheckPointManager.instance.BluePointCount += count;
				break;
			case PointStatus.Red:
				CheckPointManager.instance.RedPointCount += count;
				break;
		}
	}


	
	private void CheckPlayersIn()
	{

		int redPlayers = 0;
		int bluePlayers = 0;
		foreach (var player in NetworkManager.Instance.Players)
		{
			// Any living player who is not on Blue is counted as red.
			if(player.isLife && Vector3.Distance(player.transform.position, transform.position) < PointRange)
			{
				if(player.Team == TeamEnum.Blue)
					bluePlayers++;
				else
					redPlayers++;
			}
		}

		if(bluePlayers > redPlayers)
		{
			ForRed = false;
			ForBlue = true;
		}

		if(redPlayers > bluePlayers)
		{
			ForRed = true;
			ForBlue = false;
		}

		if(redPlayers == bluePlayers)
		{
			ForRed = false;
			ForBlue = false;
		}
	}
	
	/// <summary>
	/// Returns the first living player, in Players order, who is on the new owner's team and inside
	/// the range, or null if there is none; used only for the capture log.
	/// </summary>
	private BaseNetworkPlayer GetCapturePlayer(PointStatus newStatus)
	{
		foreach (var player in NetworkManager.Instance.Players)
		 {
			if(player.isLife)
			{
				if((newStatus == PointStatus.Blue && player.Team == TeamEnum.Blue) || (newStatus == PointStatus.Red && player.Team == TeamEnum.Red))
				{
					if(Vector3.Distance(player.transform.position, transform.position) < PointRange)
					{
				                return player;
				 	}
				}
			}
		}
		return null;
	}

	
	/// <summary>
	/// Acts only at exactly ±10; reassigning an unchanged status leaves the timer and the visuals
	/// untouched.
	/// </summary>
	private void CheckForChangeStatus()
	{

		if(PointForCaptureTeam == 10)
		{
			if(Status != PointStatus.Blue)
			{
				PointTimer = 0f;
				Status = PointStatus.Blue;
				// Here the ribbon is checked for the master's own local player; other clients
				// check it when the property arrives.
				giveCaptureRibbon(Status);
				ChangeStatus();
			} else {
				Status = PointStatus.Blue;
			}
		}
		
		if(PointForCaptureTeam == -10)
		{
			if(Status != PointStatus.Red)
			{
				PointTimer = 0f;
				Status = PointStatus.Red;
                giveCaptureRibbon(Status);
				ChangeStatus();
			} else {
				Status = PointStatus.Red;
			}
		}
	}

	private void giveCaptureRibbon(PointStatus NewStatus) {

		// The capture event, carrying the ship id, is raised only for a living local player who is
		// inside the range and on the capturing team.
		if(isPlayerIn())
		{
			if((NewStatus == PointStatus.Blue && NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Blue) ||
					(NewStatus == PointStatus.Red && NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Red))
			{
				Debug.Log("Get Ribbon!");
				GameEventManager.Instance.RaiseEvent(GameEventTypeEnum.LocalPlayerCapture, new SignalCaptureParams(){ shipId = NetworkManager.Instance.LocalPlayer.CurrentShip.id });
			}
		}
	}
	
	private bool isPlayerIn()
	{
		if (NetworkManager.Instance.LocalPlayer.isLife && Vector3.Distance(NetworkManager.Instance.LocalPlayer.transform.position, transform.position) < PointRange)
        {
            return true;
        }
		return false;
	}
	
	private void ChangeStatusLocal(PointStatus newStatus)
	{
		// Colours are relative to the local team: the owner's side sees alliedColor and the other
		// side sees enemyColor, while neutral leaves the minimap decal white.
		Color color = Color.white;
		if(NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Blue)
		{
			if(newStatus == PointStatus.Blue)
			{
				color = HudManager.Instance.alliesColor;
				rend.material.color = alliedColor;
			}
			if(newStatus == PointStatus.Red)
			{
				color = HudManager.Instance.enemyColor;
				rend.material.color = enemyColor;
			}
		}
		if(NetworkManager.Instance.LocalPlayer.Team == TeamEnum.Red)
		{
			if(newStatus == PointStatus.Blue)
			{	
				color = HudManager.Instance.enemyColor;
				rend.material.color = enemyColor;
			}
			if(newStatus == PointStatus.Red)
			{
				color = HudManager.Instance.alliesColor;
				rend.material.color = alliedColor;
			}
		}
		var newOwner = GetCapturePlayer(newStatus);
        Debug.Log("Point captured: newStatus = " + newStatus + ", NewOwner = " + newOwner);
		if (newOwner != null)
		{
			if (newOwner.Team == NetworkManager.Instance.LocalPlayer.Team)
				LogManager.Instance.Draw(LogMessageTypeEnum.FriendlyCap, newOwner, null);
			else
				LogManager.Instance.Draw(LogMessageTypeEnum.EnemyCap, newOwner, null);
		}		
		if(newStatus == PointStatus.Neutral)
			color = Color.white;
		MiniMap.Instance.SetPointColor(color, DecalIndex);
	}
	
	public void ChangeStatus()
	{
		Debug.Log("ChangeStatus");
		ChangeStatusLocal(Status);
	    var properties = new ExitGames.Client.Photon.Hashtable();
	    properties.Add(PointStatusKey, Status);
		// Publishing through the local player's custom properties triggers
		// OnPhotonPlayerPropertiesChanged on clients, which apply the keyed status.
		PhotonNetwork.player.SetCustomProperties(properties, null, false);
		
		if(ChildCheckPoint != null && PointGameMode == GameModeEnum.Epicenter)
		{
			ChildCheckPoint.Status = Status;
			ChildCheckPoint.ChangeStatus();
		}
	}

    /// <summary>
    /// Photon passes the changed player and its updated properties; a key for another point yields
    /// null and is ignored. On the client that published, Status already equals the payload, so the
    /// visuals and the ribbon are not applied twice.
    /// </summary>
    private void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) 
    {
		PhotonPlayer player = playerAndUpdatedProps[0] as PhotonPlayer;
        ExitGames.Client.Photon.Hashtable props = playerAndUpdatedProps[1] as ExitGames.Client.Photon.Hashtable;

        var payload = props[PointStatusKey];
        if (payload != null)
        {
            PointStatus newStatus = (PointStatus) payload;

            if (newStatus != Status)
            {
                ChangeStatusLocal(newStatus);
                giveCaptureRibbon(newStatus);
            }
            Status = (PointStatus)payload;
        }

    }
	
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}
}
