/*
 * Integration tests for the tutorial flow, driven by the test engine's simulated frames. Small
 * helpers build the shared fixtures: components woken only after their fields are set, briefing
 * messages with their controller, and the star quest. The tests then follow a player through the
 * tutorial: starting the tutorial room, spawning the preset ship, stepping the briefing by timer,
 * event and skip, the checkpoint and bot mission with its reward and exit, star counting, and
 * arrow placement at a screen edge.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : EngineTest
{
    /// <summary>Adds T to a new inactive object, gives every unset public object field a fresh object, then wakes it.</summary>
    static T Wired<T>() where T : Component
    {
        // The object starts inactive, so the component's Awake and OnEnable wait until activation,
        // when the fields below are already filled.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        // GetFields with no flags returns public fields only; static ones are excluded, and only
        // fields still null are filled.
        foreach (var f in typeof(T).GetFields().Where(f => f.GetValue(c) == null && !f.IsStatic))
        {
            // Abstract component types are left null because AddComponent cannot create them.
            // Unity object arrays get an empty array, and fields of any other type stay null.
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name));
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) f.SetValue(c, new GameObject(f.Name).AddComponent(f.FieldType));
            else if (f.FieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.GetElementType())) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
        }
        go.SetActive(true);
        return c;
    }

    static TutorialMessage Msg(string text, bool timed = false, string waitFor = "", bool next = true)
    {
        // A timed step ends after the one-second Timer, so T3 waits 1.2 s to see it pass. Each
        // message gets its own UnityEvent so a test can attach listeners, as T4 does for bot
        // spawning and the capture checkpoint.
        return new TutorialMessage { MessageText = text, EndByTimer = timed, Timer = 1f, InvokeNext = next, WaitingFor = waitFor, triggerEvent = new UnityEvent(), MessageToQuest = "" };
    }

    static MessageController Messages(params TutorialMessage[] list)
    {
        var briefing = MenusScene.Add<BriefingLogic>("Briefing");
        briefing.panel = new GameObject("panel");
        // The briefing's typewriter sits on a Text object, so T3 can read the typed text through
        // GetComponent<Text>.
        briefing.text = MenusScene.Add<Text>("text").gameObject.AddComponent<UIAnimationTypewriter>();
        var go = new GameObject("Messages");
        // The controller stays inactive until the briefing and message list are assigned, so it
        // wakes with both in place.
        go.SetActive(false);
        var messages = go.AddComponent<MessageController>();
        messages.briefing = briefing;
        messages.TutorialMessageList = list;
        go.SetActive(true);
        return messages;
    }

    static TutorialQuestController Quest()
    {
        var quest = Wired<TutorialQuestController>();
        // Five star images are created; T5 checks that Stars[1] shows StarIcon after the star
        // animation ends.
        quest.Stars = Enumerable.Range(0, 5).Select(i => MenusScene.Add<Image>("star" + i)).ToArray();
        // A sprite with no texture is enough here, because the tests only compare the reference.
        quest.StarIcon = Sprite.Create(null, new Rect(), Vector2.zero);
        return quest;
    }

    [Fact]
    public void T1_StartTutorial_CreatesTutorialRoom()
    {
        // Constants, Matchmaking and PlayerInfo are added first so their singletons exist before
        // LoadTutorial runs.
        new GameObject("Constants").AddComponent<Constants>();
        new GameObject("Matchmaking").AddComponent<Matchmaking>();
        new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
        var ship = MenusScene.Add<ShipInventoryItem>("Ship");
        var inventory = new GameObject("Inventory").AddComponent<InventoryManager>();
        inventory.AddPlayerItem(ship);
        // The current ship must be set because the tutorial starts with the player's selected
        // ship.
        inventory.SetCurrentShip(ship);
        var scenes = new GameObject("Scenes").AddComponent<Bralavik.SceneManager>();
        scenes.gameLevels = new[] { new GameLevelInfo { sceneName = "Tutorial", maxPlayersCount = 1 } };
        new GameObject("Start").AddComponent<TutorialStart>().LoadTutorial();
        // A single frame is enough for the room to be created and its properties set.
        Engine.Step();
        Assert.True(SingletonObject<Matchmaking>.Instance.TestMode);
        Assert.NotNull(PhotonNetwork.room);
        Assert.Equal(SingletonObject<PlayerInfo>.Instance.PlayerName, PhotonNetwork.player.NickName);
        // The room stores the mode as an int, so the enum is cast before comparing.
        Assert.Equal((int)GameModeEnum.Tutorial, PhotonNetwork.room.CustomProperties[ServerGameSettings.ModeKey]);
        // The battle scene's network manager takes the room's mode.
        Assert.Equal(GameModeEnum.Tutorial, new GameObject("Net").AddComponent<NetworkManager>().CurrentMode);
    }

    [Fact]
    public void T2_TutorialShip_SpawnedOnceLocalPlayerExists()
    {
        var s = new BattleScene(GameModeEnum.Tutorial);
        var tutorial = MenusScene.Add<TutorialController>("Tutorial");
        // The slot layout fills slots 0 and 2, each with a cannon and a torpedo, which is why slot
        // 1 is later null and the other two hold two weapons.
        tutorial.ShipSlots.Add(new TutorialShipSlot { ShipInventoryItemPrefab = s.Ship, ContainsInventoryItems = new InventoryItem[] { s.Cannon, s.Torp }, SlotNumberList = new[] { 0, 2 } });
        s.Managers.AddComponent<StrategicMap>().panel = new GameObject("map");
        Engine.RunFor(1f);
        // With spawn: false the player starts with no ship, so the spawn seen after the next
        // second comes from the tutorial controller.
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero, spawn: false);
        Assert.Null(me.CurrentShip);
        Engine.RunFor(1f);
        Assert.True(me.isLife);
        Assert.Equal("ship1", me.CurrentShip.id);
        var ec = me.GetComponent<EquipmentController>();
        Assert.Equal(2, ec.slots[0].weapons.Count);
        Assert.Null(ec.slots[1]);
        Assert.Equal(2, ec.slots[2].weapons.Count);
        // Exactly one ShipInventoryItem under the player shows the preset ship was spawned once,
        // not again in later frames.
        Assert.Single(me.GetComponentsInChildren<ShipInventoryItem>());
    }

    [Fact]
    public void T3_Briefing_StepsByTimerEventAndSkip()
    {
        new BattleScene(GameModeEnum.Tutorial);
        // Step 0 is timed and moves on by itself, step 1 waits for an event, and step 2 is timed
        // but has InvokeNext false, so nothing follows it.
        var messages = Messages(Msg("a", timed: true), Msg("b"), Msg("c", timed: true, next: false));
        messages.StartMessage = true;
        Engine.Step();
        var panel = messages.briefing.panel;
        Assert.True(panel.activeSelf);
        Assert.Equal(0, messages.CurrentTutorialStep);
        Engine.RunFor(1.2f);
        Assert.Equal(1, messages.CurrentTutorialStep); // timer ended step 0, InvokeNext showed step 1
        messages.TrySkipMessage();
        Assert.Equal(1, messages.CurrentTutorialStep); // an event step cannot be skipped
        messages.EndTuttorialEvent();
        Assert.Equal(2, messages.CurrentTutorialStep);
        Engine.RunFor(0.5f);
        Assert.False(string.IsNullOrEmpty(messages.briefing.text.GetComponent<Text>().text));
        // A step shown by number (as on the player's death) while step 2's timer runs: that timer no longer ends it.
        messages.ShowMessage(1);
        Engine.RunFor(1f);
        Assert.Equal(1, messages.CurrentTutorialStep);
        messages.ShowMessage(2);
        // Skipping the last step moves the index past the list end to 3 and hides the briefing
        // panel.
        messages.TrySkipMessage();
        Assert.Equal(3, messages.CurrentTutorialStep);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void T4_Mission_CheckpointBotStarsRewardExit()
    {
        var s = new BattleScene(GameModeEnum.Tutorial);
        var currencyObject = new GameObject("Currency");
        // The currency list is set while the object is inactive, so CurrencyManager wakes with 10
        // hard currency.
        currencyObject.SetActive(false);
        var currency = currencyObject.AddComponent<CurrencyManager>();
        currency.currencies = new System.Collections.Generic.List<Currency> { new Currency(CurrencyType.Hard, 10) };
        currencyObject.SetActive(true);
        Wired<MessageBoxManager>();
        new GameObject("Scenes").AddComponent<Bralavik.SceneManager>();
        var arrow = MenusScene.Add<OffScreenTarget>("Offscreen");
        arrow.Arrow = new GameObject("arrow");
        var quest = Quest();
        var shoot = Msg("shoot", waitFor: "FirstTargetDestroyed");
        var capture = Msg("capture", waitFor: "CaptureCheckPoint");
        // Steps in order: 0 waits for CheckPoint1, 1 for CheckPoint2, 2 for FirstTargetDestroyed,
        // 3 for CaptureCheckPoint, and 4 is a timed closing step.
        var messages = Messages(Msg("go", waitFor: "CheckPoint1"), Msg("next", waitFor: "CheckPoint2"), shoot, capture, Msg("end", timed: true, next: false));
        var go = new GameObject("Mission");
        go.SetActive(false);
        var mission = go.AddComponent<Mission1_1>();
        mission.CheckPointsList = new[] { new GameObject("cp1").transform, new GameObject("cp2").transform };
        mission.CheckPointsList[0].position = new Vector3(0, 0, 400);
        mission.CheckPointsList[1].position = new Vector3(0, 0, 3000);
        // Checkpoint 2 stays hidden until checkpoint 1 is reached; the test asserts it turns
        // active then.
        mission.CheckPointsList[1].gameObject.SetActive(false);
        mission.CheckPoint = new GameObject("capture");
        mission.BotPrefabList = new[] { s.BotPrefab().gameObject };
        // Starting the shoot step fires its trigger event, which spawns bot 0 near the player.
        shoot.triggerEvent.AddListener(() => mission.spawnBotClose(0));
        capture.triggerEvent.AddListener(mission.CheckPointSetActive);
        go.SetActive(true);
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        me.transform.position = mission.CheckPointsList[0].position;
        Engine.RunFor(1f);
        // A reward of 1 is the value with no stars, as T5 shows.
        Assert.Equal(1, quest.GetHardReward()); // in range before any step waits for it: no star
        me.transform.position = Vector3.zero;
        Engine.RunFor(4.1f); // the quest's intro shows the first step
        me.transform.position = mission.CheckPointsList[0].position;
        Engine.Step();
        // In range of checkpoint 1: event done, next step, star, checkpoint 2 shown.
        Assert.Equal(1, messages.CurrentTutorialStep);
        Assert.True(mission.CheckPointsList[1].gameObject.activeSelf);
        Assert.False(mission.CheckPoint.activeSelf);
        Assert.Equal(2, quest.GetHardReward());

        // Checkpoint 2 reached: the next step spawns the bot, and the arrow points at it.
        me.transform.position = mission.CheckPointsList[1].position;
        Engine.Step();
        Assert.Equal(2, messages.CurrentTutorialStep);
        // The arrow's target is private, so it is read through reflection.
        var target = typeof(OffScreenTarget).GetField("target", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var bot = UnityEngine.Object.FindObjectsOfType<BaseBotNetWork>().Single();
        Assert.Equal(bot.transform, target.GetValue(arrow));
        Assert.Equal(2500f, bot.MaxHp); // a quarter of 10000
        // Damage equal to MaxHp destroys the bot, which completes FirstTargetDestroyed and moves
        // the arrow to the capture point.
        bot.TakeDamage(2500f, me);
        Engine.RunFor(6f);
        Assert.Equal(3, messages.CurrentTutorialStep);
        Assert.True(bot == null);
        Assert.Equal(mission.CheckPoint.transform, target.GetValue(arrow));

        // The local player's capture reaches the mission through the game events.
        SingletonObject<GameEventManager>.Instance.RaiseEvent(GameEventTypeEnum.LocalPlayerCapture, new SignalCaptureParams { shipId = "ship" });
        Engine.Step();
        Assert.Equal(4, messages.CurrentTutorialStep);

        // Hard currency and the pending reward are read before ending, so the final check expects
        // their sum.
        int hard = (int)currency.GetCurrency(CurrencyType.Hard).Value;
        int reward = quest.GetHardReward();
        mission.EndTutorial();
        Engine.RunFor(3.5f);
        // The reward is only credited after the message box's OK button is pressed, once the 3.5 s
        // run has brought it up.
        SingletonObject<MessageBoxManager>.Instance.OkButton();
        Assert.Equal(hard + reward, (int)currency.GetCurrency(CurrencyType.Hard).Value);
        Assert.True(BattleManager.ExitInProgress);
        Assert.Equal(PlayerTutorialStage.FINISHED, SingletonObject<PlayerInfo>.Instance.CurrentTutorialStage); // the next start goes to the menu
        Assert.Equal(1, SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.TotalBattles));
        Assert.False(RotateWindowsManager.firstInit); // back in the menu, the battle-exit promo windows are offered
    }

    [Fact]
    public void T5_StarQuest_CountsStarsAndReward()
    {
        var quest = Quest();
        Messages(Msg("a"));
        // With no stars the hard reward is 1; each AddStar raises it by one, so two stars give 3
        // and the label shows "x3".
        Assert.Equal(1, quest.GetHardReward());
        quest.AddStar();
        quest.AddStar();
        Assert.Equal("x3", quest.HardCount.text);
        Assert.Equal(3, quest.GetHardReward());
        // After 2.5 s the flying-star animation has ended, so MovingStar is hidden and the star
        // image has its icon.
        Engine.RunFor(2.5f);
        Assert.Equal(quest.StarIcon, quest.Stars[1].sprite);
        Assert.False(quest.MovingStar.activeSelf);
    }

    [Theory]
    [InlineData(10f, 300f, 1, 180f)]   // left edge: arrow to its right, pointing left
    [InlineData(500f, 5f, 3, 270f)]    // bottom edge
    public void T6_TutorialArrow_PointsFromNearestEdge(float x, float y, int edge, float roll)
    {
        var arrow = MenusScene.Add<TutorialAutoArrow>("Arrow");
        arrow.TutorialArrowGO = new GameObject("arrow");
        arrow.WidthOffset = 50f;
        arrow.ShowArrow(new Vector3(x, y, 0));
        Assert.True(arrow.TutorialArrowGO.activeSelf);
        // Edge 1 moves the arrow by WidthOffset along x, and any other edge moves it along y. For
        // (10, 300) the expected position is (60, 300, 0).
        var shift = edge == 1 ? new Vector3(50, 0, 0) : new Vector3(0, 50, 0);
        Assert.Equal(new Vector3(x, y, 0) + shift, arrow.TutorialArrowGO.transform.position);
        // The z angle is compared in degrees to one decimal place.
        Assert.Equal(roll, arrow.TutorialArrowGO.transform.eulerAngles.z, 1);
    }
}
