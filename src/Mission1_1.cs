/*
 * Drives the first tutorial mission. Every frame it polls the local player's distance to the
 * active checkpoint and whether the tracked bot has lost all of its children, and it reports the
 * matching events to setEventDone. setEventDone compares each event with WaitingFor, which
 * MessageController sets from the current tutorial message. On a match it adds a star, advances
 * the tutorial through EndTuttorialEvent and logs an analytics step. Public methods such as
 * ActivateFirstCheckPoint, the spawn methods and EndTutorial are not called in this class; other
 * code calls them.
 */
using System.Linq;
using UnityEngine;
using I2.Loc;

public class Mission1_1 : MissionEvents
{
	public Transform[] CheckPointsList;
	public int CurrentCheckPointNumber;
	/// <summary>
	/// World distance within which the player reaches the active checkpoint.
	/// </summary>
	const float CHECK_DISTANCE = 200f;

	public GameObject[] BotPrefabList;

	public GameObject CheckPoint;

	/// <summary>
	/// Each flag lets its stage fire only once; SpawnedBotNumber decides which stage watches the
	/// current bot.
	/// </summary>
	bool FirstTargetDestroyed;
	bool SecondTargetDestroyed;
	bool ThirdTargetDestroyed;
	bool firstFrame;

	/// <summary>
	/// Only the most recently spawned bot is tracked; a new spawn replaces this reference.
	/// </summary>
	GameObject ZombieBot;
    int SpawnedBotNumber;

    /// <summary>
    /// Static analytics step counter; Start resets it to 0.
    /// </summary>
    public static int step = 0;

    public void Awake()
	{
		instance = this;
	}
    /// <summary>
    /// The previous step index becomes the callback, so if message 37 is marked CallBack the
    /// tutorial goes back one step.
    /// </summary>
    public override void PlayerDead()
    {
        Debug.Log("PlayerDead()");
        MessageController.Instance.ShowMessage(37, MessageController.Instance.CurrentTutorialStep - 1);
    }

    private void Update()
	{
        // No stage runs while the battle is exiting.
        if (BattleManager.ExitInProgress)
            return;

		// Stages 3 to 5 are told apart only by SpawnedBotNumber, so at most one of them can act in
		// a frame.
		Stage1();
		Stage2();
		Stage3();
		Stage4();
		Stage5();
	}

	void Stage5()
	{
		// A bot counts as destroyed once its root object has no children left, not when the object
		// itself is gone. The third bot also marks tutorial entry 14 as done before it reports the
		// event.
		if (SpawnedBotNumber == 3 && !ThirdTargetDestroyed && ZombieBot != null && ZombieBot.transform.childCount == 0)
		{
			ThirdTargetDestroyed = true;
			Debug.Log("ThirdTargetDestroyed");
			Destroy(ZombieBot);
			MessageController.Instance.SetEndByNumber(14);
			setEventDone("ThirdTargetDestroyed");
		}
	}
	void Stage4()
	{
		if (SpawnedBotNumber == 2 && !SecondTargetDestroyed && ZombieBot != null && ZombieBot.transform.childCount == 0)
		{
			SecondTargetDestroyed = true;
			Debug.Log("SecondTargetDestroyed");
			Destroy(ZombieBot);
			setEventDone("SecondTargetDestroyed");
		}
	}
	void Stage3()
	{
		if (SpawnedBotNumber == 1 && !FirstTargetDestroyed && ZombieBot != null && ZombieBot.transform.childCount == 0)
		{
			FirstTargetDestroyed = true;
			Debug.Log("FirstTargetDestroyed");
			Destroy(ZombieBot);
			setEventDone("FirstTargetDestroyed");
		}
	}
	void Stage2()
	{
		// This fires on every frame the player is within CHECK_DISTANCE of an active checkpoint;
		// setEventDone only acts while the event matches WaitingFor. Index 0 reports CheckPoint1
		// and index 1 reports CheckPoint2.
		if (SingletonObject<NetworkManager>.Instance != null && SingletonObject<NetworkManager>.Instance.LocalPlayer != null && CheckPointsList[CurrentCheckPointNumber].gameObject.activeSelf &&
			Vector3.Distance(SingletonObject<NetworkManager>.Instance.LocalPlayer.transform.position, CheckPointsList[CurrentCheckPointNumber].transform.position) < CHECK_DISTANCE)
		  {
			setEventDone("CheckPoint" + (CurrentCheckPointNumber + 1)); 
		}
	}

	void Stage1()
	{
		// On the first frame the capture checkpoint is hidden until CheckPointSetActive shows it.
		if (!firstFrame)
		{
			firstFrame = true;
			CheckPoint.SetActive(false);
		}
	}

	public override void Start()
	{
		step = 0;
		AnalyticEvent();
	}

	private void AnalyticEvent()
	{
        // Logs the current step and then advances it, so the first call logs 0.
        AnalyticsHelper.AddEvent("Tutorial", "Step", step);
		step++;
	}

	public override void setEventDone(string Event)
	{
        Debug.Log("Event = " + Event + "; WaitingFor = " + WaitingFor);
		// A star is added only for the event the current step waits for.
		if (Event == WaitingFor)
			TutorialQuestController.Instance.AddStar();

		// Each waited-for event has its own branch. CheckPoint1 ends the step first, then switches
		// the active checkpoint from index 0 to index 1, which also points the off-screen arrow at
		// it.
		if (WaitingFor == "CheckPoint1" && Event == "CheckPoint1")
		{
			MessageController.Instance.EndTuttorialEvent();

			setActiveCheckPoint(0, false);
			setActiveCheckPoint(1, true);
			AnalyticEvent();
		}
		if (WaitingFor == "CheckPoint2" && Event == "CheckPoint2")
		{
			setActiveCheckPoint(1, false);
			MessageController.Instance.EndTuttorialEvent();
			AnalyticEvent();
		}

		// The arrow is cleared before the step ends, so a target set by the next message's trigger
		// event is not overwritten.
		if (WaitingFor == "FirstTargetDestroyed" && Event == "FirstTargetDestroyed")
		{
			OffScreenTarget.Instance.setTarget(null);
			MessageController.Instance.EndTuttorialEvent();
			AnalyticEvent();
		}
		if (WaitingFor == "SecondTargetDestroyed" && Event == "SecondTargetDestroyed")
		{
			OffScreenTarget.Instance.setTarget(null);
			MessageController.Instance.EndTuttorialEvent();
			AnalyticEvent();
		}
		if (WaitingFor == "ThirdTargetDestroyed" && Event == "ThirdTargetDestroyed")
		{
			OffScreenTarget.Instance.setTarget(null);
			MessageController.Instance.EndTuttorialEvent();
			AnalyticEvent();
		}

		if (WaitingFor == "CaptureCheckPoint" && Event == "CaptureCheckPoint")
		{
			// WaitingFor is cleared after EndTuttorialEvent, so it also drops any event the next
			// message set.
			MessageController.Instance.EndTuttorialEvent();
			WaitingFor = string.Empty;
			AnalyticEvent();
		}
	}

	/// <summary>
	/// The reward dialog appears 3 seconds after this call.
	/// </summary>
	public void EndTutorial()
	{
        this.Invoke(() => {
            EndTutorialImplementation();
        }, 3f);
    }

    private void EndTutorialImplementation()
    {
        // The amount shown and the amount added both come from GetHardReward, the star count plus
        // one: 3 stars give 4. Confirming adds it, marks the tutorial finished and exits the
        // battle.
        SingletonObject<MessageBoxManager>.Instance.ShowCurrencyReward(new CurrencyCost[] { new CurrencyCost(CurrencyType.Hard, TutorialQuestController.Instance.GetHardReward()) },
                                                                   () => {
                                                                       SingletonObject<CurrencyManager>.Instance.AddCurrency(new CurrencyCost(CurrencyType.Hard, TutorialQuestController.Instance.GetHardReward()), 1f);
                                                                       SingletonObject<PlayerInfo>.Instance.CurrentTutorialStage = PlayerTutorialStage.FINISHED;
                                                                       SingletonObject<BattleManager>.Instance.CallExitProcess();
                                                                   }, "common/OK");
    }

    /// <summary>
    /// This also moves CurrentCheckPointNumber to the given index, and Stage2 then polls that
    /// checkpoint while it is active.
    /// </summary>
    private void setActiveCheckPoint(int Number, bool active)
	{
		CheckPointsList[Number].gameObject.SetActive(active);
		CurrentCheckPointNumber = Number;
		if (active)
			OffScreenTarget.Instance.setTarget(CheckPointsList[Number].gameObject.transform);
		else
			OffScreenTarget.Instance.setTarget(null);
	}

	/// <summary>
	/// CurrentCheckPointNumber is left unchanged, so Stage2 polls index 0 only while the field
	/// still holds 0.
	/// </summary>
	public void ActivateFirstCheckPoint()
	{
		CheckPointsList[0].gameObject.SetActive(true);
		OffScreenTarget.Instance.setTarget(CheckPointsList[0].gameObject.transform);
	}

	public void StopPlayer()
	{
		BoatAvatar avatarController = SingletonObject<NetworkManager>.Instance.LocalPlayer.GetComponent<BoatAvatar>();
        avatarController.ResetControl();
	}

	/// <summary>
	/// Close spawns place the bot 250 units to the player's right and 50 ahead, and distant spawns
	/// place it 1300 to the right. Both reset the player's boat controls.
	/// </summary>
	public void spawnBotClose(int BotNumber)
	{
		spawnZombieBot(BotNumber, true, 250);
		StopPlayer();
	}
	public void spawnBotDistant(int BotNumber)
	{
		spawnZombieBot(BotNumber, true, 1300);
		StopPlayer();
	}
	public void SpawnBot(int BotNumber)
	{
		spawnZombieBot(BotNumber, false, 0);
	}

	/// <summary>
	/// The bot's max HP is cut to a quarter (400 becomes 100) and it starts at full health. Only
	/// bots that have BaseBotNetWork raise SpawnedBotNumber, which picks whether Stage 3, 4 or 5
	/// watches this bot.
	/// </summary>
	void spawnZombieBot(int BotNumber, bool close, int distance)
	{
        ZombieBot = SingletonObject<RespawnManager>.Instance.SpawnTutorialBot(BotPrefabList[BotNumber]);
        var BotStats = ZombieBot.GetComponent<BaseBotNetWork>();
        Debug.Log("spawnZombieBot ++ ");

		if (BotStats != null)
		{
			OffScreenTarget.Instance.setTarget(ZombieBot.transform);
			SpawnedBotNumber++;
			Debug.Log("SpawnedBotNumber = " + SpawnedBotNumber);

			BotStats.MaxHp /= 4;
			BotStats.CurrentHp = BotStats.MaxHp;

			if (close)
			{
				ZombieBot.transform.position = SingletonObject<NetworkManager>.Instance.LocalPlayer.transform.position +
												SingletonObject<NetworkManager>.Instance.LocalPlayer.transform.right * distance +
												SingletonObject<NetworkManager>.Instance.LocalPlayer.transform.forward * 50;
				ZombieBot.transform.rotation = SingletonObject<NetworkManager>.Instance.LocalPlayer.transform.rotation;
			}
			else
			{
                // Other spawns use the first Red-team spawn point; if there is none, the bot stays
                // where RespawnManager placed it.
                var SpawnPoint = SingletonObject<RespawnManager>.Instance.points.FirstOrDefault(x => x.team == TeamEnum.Red);
                if (SpawnPoint != null)
                {
					ZombieBot.transform.SetPositionAndRotation(SpawnPoint.transform.position, SpawnPoint.transform.rotation);

				}
            }
		}
	}
	/// <summary>
	/// Shows the capture checkpoint that was hidden on the first frame and points the off-screen
	/// arrow at it.
	/// </summary>
	public void CheckPointSetActive()
	{
		CheckPoint.SetActive(true);
		OffScreenTarget.Instance.setTarget(CheckPoint.transform);
	}
}
