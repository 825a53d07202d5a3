/*
 * Drives menu, shop, promo rotation, tooltip, slide, leaderboard, statistics, room, notification,
 * event-logging and reward-card behaviour inside a simulated engine. Each test builds only the
 * objects it needs with the MenusScene builders, configuring fields before Wake, then advances
 * time with Engine.Step, Run or RunFor. Results are read from object activity and text, and from
 * records the engine keeps, such as opened URLs, played clips, uploaded tables, the room list,
 * armed notifications and logged events. Some state is static and outlives a test, like
 * RotateWindowsManager.firstInit, so tests that change it put it back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenusScene;

public class MenusTests : EngineTest
{
    /// <summary>
    /// A null event is passed; the tests rely only on the click being raised, not on any pointer
    /// data.
    /// </summary>
    static void Press(Button button) { button.OnPointerClick(null); }

    [Fact]
    public void M1_MenuWindows_BackStackFadesAndEscAsksToQuit()
    {
        // The message box must exist before Escape is pressed, since the quit request is shown in
        // it.
        var box = MessageBox();
        var menu = Wake(Menu<MainMenuWindowsBase>("Shop", "Profile"));
        Engine.Step();

        // Shop then Profile are stacked; the earlier window is hidden but stays on the back stack
        // for GoMain.
        menu.OpenWindow("Shop");
        menu.OpenWindow("Profile");
        Assert.Equal("Profile", menu.GetCurrentPanel().GetPanelId());
        Assert.False(menu.GetPanelById("Shop").Panel.activeSelf);
        // Half a second is enough for the opening fade to reach full alpha.
        Engine.RunFor(0.5f);
        Assert.Equal(1f, menu.GetPanelById("Profile").canvasGroup.alpha);

        // GoMain goes back one step at a time: Profile back to Shop, then Shop back to MainMenu.
        menu.GoMain();
        Assert.Equal("Shop", menu.GetCurrentPanel().GetPanelId());
        menu.GoMain();
        Assert.Equal("MainMenu", menu.GetCurrentPanel().GetPanelId());

        // Escape on the main panel opens the exit request in the box, and confirming with Ok stops
        // the engine.
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.True(box.window.activeSelf);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("common/EXIT_REQUEST"), box.messageText.text);
        Press(box.okButton);
        Assert.False(Engine.IsRunning);

        // A panel opened without closing the others: the others stay as they are.
        menu.OpenPanel("Shop", false);
        Assert.Equal("Shop", menu.GetCurrentPanel().GetPanelId());
        Assert.True(menu.GetPanelById("MainMenu").Panel.activeSelf);
        Assert.False(menu.GetPanelById("Profile").Panel.activeSelf);
    }

    [Fact]
    public void M2_ShopTabs_OpenShopSectionAndFeedbackPage()
    {
        // ManagerMenu creates the singletons the shop buttons and feedback link depend on; the tab
        // manager gets six tabs.
        var menu = ManagerMenu("IAP Shop");
        var tabs = Add<PanelManager>("Tabs");
        tabs.panels = Enumerable.Range(0, 6).Select(i => new PanelObject
        {
            panelHeader = Add<Image>("Header" + i),
            panelContent = Go("Content" + i)
        }).ToArray();
        // Set while the menu is still inactive, so it is in place when the menu wakes.
        menu.donatePanelManager = tabs;
        Wake(menu);
        Engine.Step();

        // OpenBuySoft opens the IAP Shop window on tab 3; OpenRoulette then switches to tab 5 and
        // hides tab 3, leaving one tab content active.
        menu.OpenBuySoft();
        Assert.Equal("IAP Shop", menu.GetCurrentPanel().GetPanelId());
        Assert.True(tabs.panels[3].panelContent.activeSelf);
        Assert.False(tabs.panels[0].panelContent.activeSelf);
        menu.OpenRoulette();
        Assert.True(tabs.panels[5].panelContent.activeSelf);
        Assert.False(tabs.panels[3].panelContent.activeSelf);

        menu.OpenFeedback();
        // The opened URL carries the gameTag set in ManagerMenu and a version query.
        Assert.Contains(Application.OpenedUrls, u => u.Contains("/feedback/ships?ver="));
    }

    /// <summary>
    /// One candidate window, offered at launch when firstRun is true and after a battle otherwise,
    /// with chance as its showChance. The parent starts inactive so its showing can be checked.
    /// </summary>
    static RotateWindowsManager Rotator(out WindowRename rename, int chance, bool firstRun)
    {
        var manager = Prepare<RotateWindowsManager>("Rotator");
        manager.parentWindow = Go("RotateParent", null, false);
        rename = Add<WindowRename>("Rename");
        manager.rotateWindows = new[] { new RotateWindowInfo { window = rename, showChance = chance, availableFirstRun = firstRun, availableBattleExit = !firstRun } };
        return Wake(manager);
    }

    [Fact]
    public void M3_PromoRotation_RenameWindowAtLaunchStoresName()
    {
        var box = MessageBox();
        Add<PlayerInfo>("PlayerInfo");
        Wake(Menu<MainMenuWindowsBase>());
        var rotator = Rotator(out _, 100, true);
        // firstInit is static and marks the launch moment; it outlives the test.
        RotateWindowsManager.firstInit = true;

        // With chance 100 at launch the rename window opens in the parent and asks for a name
        // through the box's input panel.
        rotator.OpenRotateWindow();
        Assert.True(rotator.parentWindow.activeSelf);
        Assert.True(box.inputPanel.activeSelf);
        box.inputField.text = "Nelson";
        // Ok stores the typed name in PlayerInfo and closes both the parent window and the box.
        Press(box.okButton);

        Assert.Equal("Nelson", SingletonObject<PlayerInfo>.Instance.PlayerName);
        Assert.False(rotator.parentWindow.activeSelf);
        Assert.False(box.window.activeSelf);
    }

    [Theory]
    [InlineData(-1, true, true)]    // a chance below the roll never shows
    [InlineData(100, false, true)]  // a window for launch only is not offered after a battle
    public void Rotation_ChanceAndMomentDecide(int chance, bool firstRunWindow, bool atLaunch)
    {
        var box = MessageBox();
        Add<PlayerInfo>("PlayerInfo");
        Wake(Menu<MainMenuWindowsBase>());
        var rotator = Rotator(out _, chance, firstRunWindow);
        RotateWindowsManager.firstInit = atLaunch;
        for (int i = 0; i < 20; i++) rotator.OpenRotateWindow();
        Assert.False(rotator.parentWindow.activeSelf);
        Assert.False(box.window.activeSelf);
        // Restores the static flag so later tests start at launch.
        RotateWindowsManager.firstInit = true;
    }

    static Tooltip TooltipWindow()
    {
        // The tooltip and its label need RectTransforms for pivot and layout, a CanvasGroup for
        // fading and a ContentSizeFitter on the label, all added before Wake.
        var tooltip = Prepare<Tooltip>("Tooltip");
        tooltip.gameObject.AddComponent<RectTransform>();
        tooltip.gameObject.AddComponent<CanvasGroup>();
        tooltip.lable = Add<Text>("Label", tooltip.transform);
        tooltip.lable.gameObject.AddComponent<RectTransform>();
        tooltip.lable.gameObject.AddComponent<ContentSizeFitter>();
        return Wake(tooltip);
    }

    [Fact]
    public void M4_Tooltip_ShownAlignedThenHidesAfterItsTime()
    {
        var tooltip = TooltipWindow();
        // The tooltip hides itself on waking and stays inactive until a starter shows it.
        Assert.False(tooltip.gameObject.activeSelf);
        var starter = Add<TooltipStarter>("Hint");
        starter.transform.position = new Vector3(10, 20, 0);
        starter.text = "currency_hint_Soft";
        starter.align = TooltipStarter.Align.bottom_left;
        starter.delay = 2;

        // A click shows it at the starter's position; bottom_left sets the pivot to (1.05, 1.05),
        // so the point sits just past the tooltip's top-right corner and the tooltip lies below
        // and to the left of it.
        starter.OnPointerClick(null);
        Assert.True(tooltip.gameObject.activeSelf);
        Assert.Equal(new Vector3(10, 20, 0), tooltip.transform.position);
        Assert.Equal(new Vector2(1.05f, 1.05f), ((RectTransform)tooltip.transform).pivot);
        Engine.RunFor(0.5f);
        // After half a second the fade-in is complete and the label holds the localized text of
        // the term.
        Assert.Equal(1f, tooltip.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("currency_hint_Soft"), tooltip.lable.text);
        // Shown for the delay, or longer for a long text, then faded out.
        Engine.RunFor(Mathf.Max(2f, tooltip.lable.text.Length / 10f) + 0.5f);
        Assert.False(tooltip.gameObject.activeSelf);
    }

    [Fact]
    public void M5_Slides_EachSlideLockedFiveSeconds()
    {
        // All four fields are set while the manager is inactive, then one step lets it start.
        var slides = Prepare<SlidesManager>("Slides");
        slides.window = Go("Window");
        slides.slides = new[] { Go("S1"), Go("S2") };
        slides.rotator = Go("Rotator");
        slides.nextLable = Go("Next");
        Wake(slides);
        Engine.Step();

        slides.Open();
        // This click falls inside the first slide's five-second lock, so the first slide stays
        // shown.
        slides.Click();
        Assert.True(slides.slides[0].activeSelf);
        // 5.1 seconds clears the lock with a small margin, after which the Next label appears.
        Engine.RunFor(5.1f);
        Assert.True(slides.nextLable.activeSelf);
        slides.Click();
        Assert.True(slides.slides[1].activeSelf);
        Assert.False(slides.slides[0].activeSelf);
        Engine.RunFor(5.1f);
        // A click on the last slide, once unlocked, closes the window.
        slides.Click();
        Assert.False(slides.window.activeSelf);
    }

    [Fact]
    public void M6_SmallUiPieces_DoTheirOneThing()
    {
        var bar = Prepare<ProgressBarDrawable>("Bar");
        bar.Fill = Add<Image>("Fill");
        // SetTo(0) puts the fill at zero; UpdateTo then animates towards 0.8 and calls back once
        // done, within 0.6 seconds here.
        Wake(bar).SetTo(0);
        bool filled = false;
        bar.UpdateTo(0.8f, () => filled = true);
        Engine.RunFor(0.6f);
        Assert.True(filled);
        Assert.True(bar.Fill.fillAmount >= 0.8f);

        var counter = Add<UICounter>("Counter");
        counter.text = Add<Text>("Count");
        // A zero count hides the counter; a positive count shows it with the number as its text.
        counter.SetCounter(0);
        Assert.False(counter.gameObject.activeSelf);
        counter.SetCounter(3);
        Assert.True(counter.gameObject.activeSelf);
        Assert.Equal("3", counter.text.text);

        // The button plays through the sound manager and checks Settings, so both are created
        // before the click and one step lets them start.
        Add<Settings>("Settings");
        Sound();
        var button = Add<UiButton>("Button");
        button.OnClickAudio = new AudioClip();
        Engine.Step();
        button.OnPointerClick(null);
        Assert.Contains(button.OnClickAudio, AudioSource.Played);
        // Played is cleared first so that only the click made with sound disabled is counted.
        SingletonObject<Settings>.Instance.SoundEnabled = false;
        AudioSource.Played.Clear();
        button.OnPointerClick(null);
        Assert.Empty(AudioSource.Played);

        // Three self-removing helpers run together for 1.2 seconds: one deactivates after its one
        // second, one is destroyed for lying at y = -5, and the developer-only one is destroyed in
        // this run.
        var disable = Add<DisableOnTime>("Disable");
        disable.seconds = 1f;
        var fall = Add<DestroyOnHeight>("Fall");
        fall.transform.position = new Vector3(0, -5, 0);
        var dev = Add<DestroyIfNotDeveloperOrEditor>("Dev");
        Engine.RunFor(1.2f);
        Assert.False(disable.gameObject.activeSelf);
        // Unity's equality reports a destroyed object as null, so these checks pass only after
        // destruction.
        Assert.True(fall == null);
        Assert.True(dev == null);
    }

    [Fact]
    public void M7_Benchmark_SetsQualityThenReloadsMenu()
    {
        bool menuLoaded = false;
        // The registered callback lets the test see that the MainMenu scene was loaded; quality
        // starts at level 0 so the change is visible.
        UnityEngine.SceneManagement.SceneManager.RegisterScene("MainMenu", () => menuLoaded = true);
        QualitySettings.SetQualityLevel(0);
        Add<Settings>("Settings");
        Add<PlayerInfo>("PlayerInfo");
        Add<Bralavik.SceneManager>("Scenes");
        var welcome = Add<WelcomeScreenViewer>("Welcome");
        welcome.benchmarkWindow = Go("Benchmark", null, false);
        welcome.tutorialWelcomeWindow = Go("Welcome", null, false);
        welcome.benchmarkMessageText = Add<Text>("Message");
        Add<DailyManager>("Daily");
        Add<Benchmark>("Bench");
        Engine.Step();
        // The benchmark window is shown on the first step.
        Assert.True(welcome.benchmarkWindow.activeSelf);

        // After 4.2 seconds the benchmark has finished: quality 2 is stored in Settings and the
        // engine, benchmarkInit is set to 1 in PlayerPrefs, and the menu scene is reloaded.
        Engine.RunFor(4.2f);
        Assert.Equal(2, SingletonObject<Settings>.Instance.Quality);
        Assert.Equal(1, PlayerPrefs.GetInt("benchmarkInit"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(menuLoaded);
    }

    [Fact]
    public void M8_FpsDisplay_AveragesFrameRate()
    {
        var fps = Add<FPSDisplay>("Fps");
        Engine.RunFor(3f);
        // Over three seconds the averaged rate falls between 50 and 60, and the label shows the
        // version and the rate rounded to a whole number by the {1:0.} format.
        Assert.InRange(fps.GetFPS(), 50, 60);
        Assert.Equal(string.Format("v {0}. {1:0.} fps", Application.version, fps.GetFPS()), GUI.lastLabel);
    }

    /// <summary>Season rows as other players' clients upload them.</summary>
    static void OtherPlayers(int count, int season, int topElo)
    {
        // Rows go straight into the seasons table; elo drops by 10 per player, so OtherPlayers(3,
        // s, 2000) writes 2000, 1990 and 1980, and idMD5 holds the MD5 hash of the id.
        for (int i = 0; i < count; i++)
        {
            SingletonPersistent<WebDatabase>.Instance.SetValues("seasons", new Dictionary<string, object>
            {
                { "id", "p" + i }, { "idMD5", ("p" + i).MD5() }, { "nickname", "Player" + i },
                { "rank", 4 }, { "season", season }, { "elo", topElo - i * 10 }
            });
        }
    }

    /// <summary>
    /// Experience decides the rank and so whether the board is restricted; myElo is the player's
    /// season elo. The row prefab sits under elementsRoot, so the root starts with one child and
    /// every built row adds one.
    /// </summary>
    static LeaderboardWindowLogic Leaderboard(int exp, int myElo)
    {
        Currencies(exp);
        var player = Add<PlayerInfo>("PlayerInfo");
        player.PlayerName = "Me";
        player.Elo_v2 = myElo;
        Add<WebDatabase>("Web");
        Add<SeasonsManager>("Seasons");
        var leagues = Add<LeaguesManager>("Leagues");
        leagues.leagues.Add(new LeagueSettings { nameTerm = "Bronze", minElo = 0 });
        leagues.leagues.Add(new LeagueSettings { nameTerm = "Gold", minElo = 1500 });
        Add<PlayerStatisticsSender>("Sender");

        var board = Prepare<LeaderboardWindowLogic>("Leaderboard");
        board.elementsRoot = Go("Rows");
        board.elementPrefab = Go("Row", board.elementsRoot.transform);
        foreach (var field in new[] { "Place", "Nickname", "RankDescription", "Elo" })
            Add<Text>(field, board.elementPrefab.transform);
        Add<Image>("RankIcon", board.elementPrefab.transform);
        Add<Image>("LeagueIcon", board.elementPrefab.transform);
        board.elementPrefab.AddComponent<CanvasGroup>();
        board.elementPrefab.AddComponent<UIAnimationAlpha>();
        board.loadingBuzzer = Go("Loading");
        board.loadingError = Go("Error");
        board.lederboardRestriction = Go("Restriction");
        board.myPlaceInLeaderboardText = Add<Text>("MyPlace");
        board.myPlayerColor = Color.yellow;
        return Wake(board);
    }

    /// <summary>
    /// Searches below the row for the named child and returns its text.
    /// </summary>
    static string Field(Transform row, string name) => row.FindInChildren(name).GetComponent<Text>().text;

    [Fact]
    public void M9_Leaderboard_TopRowsOwnRowAndPlace()
    {
        // 300 experience is rank 3, enough to pass the restriction; the player's elo is 1600.
        var board = Leaderboard(300, 1600);
        int season = SingletonPersistent<SeasonsManager>.Instance.GetCurrentSeasonId();
        OtherPlayers(3, season, 2000);
        // A higher row from the previous season must be left out of the current table.
        OtherPlayers(1, season - 1, 3000);
        // Uploads the player's own season row, so the player is ranked among the others.
        PlayerStatisticsSender.Instance.SendStatistics();

        board.UpdateLeaderboardTableOnce();
        Engine.Run(2);

        var rows = board.elementsRoot.transform;
        // Child 0 is the prefab, then Player0 to Player2 by elo (2000, 1990, 1980) and the player
        // at 1600 in fourth place, drawn in the player's colour.
        Assert.Equal(5, rows.childCount);
        Assert.Equal("Player0", Field(rows.GetChild(1), "Nickname"));
        var mine = rows.GetChild(4);
        Assert.Equal("Me", Field(mine, "Nickname"));
        Assert.Equal("4", Field(mine, "Place"));
        Assert.Equal("1600", Field(mine, "Elo"));
        Assert.Equal(Color.yellow, mine.FindInChildren("Nickname").GetComponent<Text>().color);
        Assert.True(board.myPlaceInLeaderboardText.gameObject.activeSelf);
        Assert.False(board.loadingBuzzer.activeSelf);
    }

    [Fact]
    public void Leaderboard_LowRankRestrictedThenOutsideTopAskedForPlace()
    {
        // 100 experience is only rank 1, below what the board requires, so it shows the
        // restriction and builds no rows; only the prefab child remains.
        var board = Leaderboard(100, 100);
        int season = SingletonPersistent<SeasonsManager>.Instance.GetCurrentSeasonId();
        // Twenty-one players from 3000 down to 2800 all rank above the player's 100, putting the
        // player 22nd.
        OtherPlayers(21, season, 3000);
        PlayerStatisticsSender.Instance.SendStatistics();

        board.UpdateLeaderboardTableOnce();
        Engine.Run(2);
        Assert.True(board.lederboardRestriction.activeSelf);
        Assert.Equal(1, board.elementsRoot.transform.childCount);

        // Reaching rank 3 lets the next call through; the player is 22nd, outside the top 20.
        SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Expirience, 200);
        board.UpdateLeaderboardTableOnce();
        Engine.Run(3);
        Assert.False(board.lederboardRestriction.activeSelf);
        // Twenty-one children: the prefab plus the top twenty rows. The player has no row there,
        // so the place text reports 22, passed as a long and upper-cased.
        Assert.Equal(21, board.elementsRoot.transform.childCount);
        string expected = string.Format(I2.Loc.ScriptLocalization.Get("common/YOUR_POSITION_IN_LEADERBOARD_CURRENT_SEASON"), 22L).ToUpper();
        Assert.Equal(expected, board.myPlaceInLeaderboardText.text);
    }

    [Fact]
    public void M10_Statistics_PlayerSeasonAndBotRowsUploaded()
    {
        // 300 experience and an Elo of 2500 on the older field; the managers below adjust and
        // upload it.
        Currencies(300);
        var player = Add<PlayerInfo>("PlayerInfo");
        player.PlayerName = "Drake";
        player.Elo = 2500;
        var top = Add<TopPanelViewer>("Top");
        top.nicknameText = Add<Text>("Nick");
        Add<Matchmaking>("Matchmaking").topPanelViewer = top;
        Add<SantaClaus>("Santa");
        Add<WebDatabase>("Web");
        Add<SeasonsManager>("Seasons");
        Add<LeaguesManager>("Leagues").leagues.Add(new LeagueSettings { minElo = 0 });
        Add<LeagueRewardsLogic>("LeagueRewards");
        Add<NerfEloScript>("Nerf");
        Add<PlayerStatisticsSender>("Sender");
        // After 2.5 seconds the test expects Elo_v2 and TrueElo at 2000 and the old Elo at zero,
        // the nickname shown, and exactly one players row, keyed by the player GUID, plus one
        // seasons row for the current season.
        Engine.RunFor(2.5f);

        Assert.Equal(2000, player.Elo_v2);
        Assert.Equal(0, player.Elo);
        Assert.Equal(2000, player.TrueElo);
        Assert.Equal("Drake", top.nicknameText.text);
        var row = WebDatabaseServer.GetTable("players").Single();
        Assert.Equal(WebDatabase.PlayerGUID, row["id"]);
        Assert.Equal(2000, row["elo"]);
        var seasonRow = WebDatabaseServer.GetTable("seasons").Single();
        Assert.Equal(SingletonPersistent<SeasonsManager>.Instance.GetCurrentSeasonId(), seasonRow["season"]);

        var elo = Add<EloSkillManager>("Elo");
        // BotStats maps a bot's elo to its delta; StartSend uploads it as one bots row whose id
        // differs from the player's.
        elo.BotStats[1500] = 30;
        Add<BattleStatisticSender>("Battle").StartSend();
        var bot = WebDatabaseServer.GetTable("bots").Single();
        Assert.Equal(1500, bot["elo"]);
        Assert.Equal(30, bot["delta"]);
        Assert.NotEqual(WebDatabase.PlayerGUID, bot["id"]);
    }

    [Fact]
    public void M11_Rooms_CreateCustomRoomThenBrowseIt()
    {
        // The box shows the error for a name that is too short.
        var box = MessageBox();
        var constants = Add<Constants>("Constants");
        constants.gameName = "Naval";
        Add<PlayerInfo>("PlayerInfo").PlayerName = "Drake";
        var ship = Add<ShipInventoryItem>("Ship");
        ship.id = "ship1";
        ship.tier = 3;
        Add<InventoryManager>("Inventory").AddPlayerItem(ship);
        // One level, Bay, for six players; it becomes the room's map, its size and the scene
        // loaded on start.
        Add<Bralavik.SceneManager>("Scenes").gameLevels = new[] { new GameLevelInfo { sceneName = "Bay", maxPlayersCount = 6 } };
        Add<Matchmaking>("Matchmaking");
        Add<MainMenuConnector>("Connector");
        bool battleLoaded = false;
        UnityEngine.SceneManagement.SceneManager.RegisterScene("Bay", () => battleLoaded = true);

        var create = Prepare<CreateGameViewer>("Create");
        create.gameNameText = Add<InputField>("Name");
        create.passwordText = Add<InputField>("Password");
        create.mapIcon = Add<Image>("Map");
        create.mapNameText = Add<Text>("MapName");
        create.deathmatchPanel = Add<Image>("DM");
        create.teamDeatmatchPanel = Add<Image>("TDM");
        // Opening fills a default name from the player's name plus " room" and shows the only map.
        Wake(create).OpenWindow();
        Assert.Equal("Drake room", create.gameNameText.text);
        Assert.Equal("Bay", create.mapNameText.text);

        // A two-letter name is rejected: a box is shown and, after Ok, the name field is emptied.
        create.gameNameText.text = "ab";
        create.StartGame();
        Press(box.okButton);
        Assert.Equal(string.Empty, create.gameNameText.text);

        create.gameNameText.text = "Drake room";
        create.passwordText.text = "pw";
        // A valid name, a password and deathmatch create a room carrying the mode and the owned
        // ship's tier 3, then load the Bay scene.
        create.SelectDM();
        create.StartGame();
        Engine.Run(5);
        var room = PhotonNetwork.GetRoomList().Single();
        Assert.Equal("Drake room", room.Name);
        Assert.Equal(6, room.MaxPlayers);
        Assert.Equal((int)GameModeEnum.Deathmatch, room.CustomProperties[ServerGameSettings.ModeKey]);
        Assert.Equal(3, room.CustomProperties[ServerGameSettings.TierKey]);
        Assert.True(battleLoaded);

        var find = Prepare<FindGameViewer>("Find");
        var prefab = Go("RoomRow", null, false);
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<LayoutElement>().preferredHeight = 40;
        var drawable = prefab.AddComponent<RoomRowDrawable>();
        drawable.numberText = Add<Text>("N", prefab.transform);
        drawable.roomNameText = Add<Text>("Room", prefab.transform);
        drawable.mapText = Add<Text>("Map", prefab.transform);
        drawable.modeText = Add<Text>("Mode", prefab.transform);
        drawable.playersText = Add<Text>("Players", prefab.transform);
        drawable.passwordIcon = Go("Lock", prefab.transform);
        find.roomRowPrefab = (RectTransform)prefab.transform;
        find.roomContent = Go("Content").AddComponent<RectTransform>();
        find.roomViewer = Add<ScrollRect>("Viewer");
        find.updateListButton = Add<Button>("Update");
        find.updateTextInfo = Add<Text>("Info");
        find.updateProcessSpiner = Go("Spinner");
        find.debugInfo = Add<Text>("Debug");
        // Rows are built from the prefab up to maxRoomInList; unused rows stay as inactive
        // children, as the check on child 1 shows.
        find.maxRoomInList = 3;
        Wake(find).UpdateRoomListButton();
        Engine.RunFor(3f);

        var row = find.roomContent.GetChild(0).GetComponent<RoomRowDrawable>();
        Assert.True(row.gameObject.activeSelf);
        Assert.Equal("Drake room", row.roomNameText.text);
        // "1/6" is the creator alone in a six-player room; the lock shows because a password was
        // set.
        Assert.Equal("1/6", row.playersText.text);
        Assert.True(row.passwordIcon.activeSelf);
        Assert.False(find.roomContent.GetChild(1).gameObject.activeSelf);

        // A second room, then a refresh that lists one room fewer: its row goes.
        PhotonNetwork.LeaveRoom();
        Engine.Run(2);
        PhotonNetwork.CreateRoom("Other");
        Engine.Run(2);
        find.UpdateRoomListButton();
        Engine.RunFor(3f);
        Assert.True(find.roomContent.GetChild(1).gameObject.activeSelf);
        // Hiding the current room drops it from the next refresh, so its row is deactivated rather
        // than removed.
        PhotonNetwork.room.IsVisible = false;
        find.UpdateRoomListButton();
        Engine.RunFor(3f);
        Assert.False(find.roomContent.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void M12_Notifications_ArmedOnlyWhenEnabledAndCancelled()
    {
        // Settings must exist, since arming checks whether notifications are enabled.
        var settings = Add<Settings>("Settings");
        OSNotificationManager.ArmNotification(OSNotificationManager.TaskId.timedChest, System.TimeSpan.FromHours(2));
        // The timedChest notification is read back at 4 with its two-hour delay.
        Assert.Equal(System.TimeSpan.FromHours(2), LocalNotification.Notifications[4].delay);
        // Disabling clears every armed notification; with NotificationsEnabled false, arming adds
        // nothing.
        OSNotificationManager.DisableNotifications();
        Assert.Empty(LocalNotification.Notifications);
        settings.NotificationsEnabled = false;
        OSNotificationManager.ArmNotification(OSNotificationManager.TaskId.dailyReward, System.TimeSpan.FromHours(24));
        Assert.Empty(LocalNotification.Notifications);
    }

    [Fact]
    public void M13_FacebookEvents_OnlyForHonestPlayers()
    {
        // The Santa component holds the naughty flag checked before any event is logged.
        var santa = Add<SantaClaus>("Santa");
        // A zero spend logs nothing, while 120 logs one SpentCredits event with value 120.
        FacebookSDKManager.LogFacebookSpentCredits(0, "camo");
        FacebookSDKManager.LogFacebookSpentCredits(120, "camo");
        Assert.Single(Facebook.Unity.FB.LoggedEvents);
        Assert.Equal(Facebook.Unity.AppEventName.SpentCredits, Facebook.Unity.FB.LoggedEvents[0].name);
        Assert.Equal(120f, Facebook.Unity.FB.LoggedEvents[0].value);
        // Once flagged naughty, the player's later events are not logged.
        santa.IsNaughty = true;
        FacebookSDKManager.LogFacebookAchievedLevel(5);
        Assert.Single(Facebook.Unity.FB.LoggedEvents);
    }

    [Fact]
    public void M15_RewardCard_OneRibbonPerEventKind()
    {
        var rewards = Add<RewardManager>("Rewards");
        rewards.rewardTypes = new[] { new RewardManager.RewardType { type = 1, nameTerm = "Kill" }, new RewardManager.RewardType { type = 2, nameTerm = "Capture" } };
        var card = Prepare<RewardShipUI>("Card");
        card.ribbonPanel = Go("Ribbons").AddComponent<RectTransform>();
        card.baseRibbon = Add<RibbonDecal>("Ribbon");
        card.baseRibbon.icon = Add<Image>("Icon", card.baseRibbon.transform);
        card.baseRibbon.nameText = Add<Text>("Name", card.baseRibbon.transform);
        card.baseRibbon.countText = Add<Text>("Count", card.baseRibbon.transform);
        Wake(card);
        Engine.Step();

        // Kinds 1, 2, 1, 1 give one ribbon per kind in first-seen order: Kill with x3, then
        // Capture, whose count text is hidden because it occurred once.
        var events = new[] { 1, 2, 1, 1 }.Select(t => new RewardManager.RewardEvent { type = t }).ToArray();
        card.SpawnRibbons(events);
        var ribbons = card.ribbonPanel.GetComponentsInChildren<RibbonDecal>();
        Assert.Equal(2, ribbons.Length);
        Assert.Equal("x3", ribbons[0].countText.text);
        Assert.Equal("Kill", ribbons[0].nameText.text);
        Assert.False(ribbons[1].countText.gameObject.activeSelf);

        // An empty list removes all ribbons, but they are gone only after a step.
        card.SpawnRibbons(new RewardManager.RewardEvent[0]);
        Engine.Step();
        Assert.Empty(card.ribbonPanel.GetComponentsInChildren<RibbonDecal>());
    }

    [Fact]
    public void M16_PromoButton_GiftCodeTermWhenFeatureOn()
    {
        // Without the feature the term set on the button is kept; an actions object created after
        // PROMO_CODE_RENAMED_TO_GIFT_CODE is enabled sets common/GIFTCODE on its first step.
        var build = Add<PlatformBuildSettings>("Build");
        var off = Add<MainMenuPlatformSpecificActions>("Off");
        off.promoCodeButtonLocalize = Add<I2.Loc.Localize>("OffLabel");
        off.promoCodeButtonLocalize.Term = "common/PROMOCODE";
        Engine.Step();
        Assert.Equal("common/PROMOCODE", off.promoCodeButtonLocalize.Term);

        build.enabledFeatures.Add(FeatureId.PROMO_CODE_RENAMED_TO_GIFT_CODE);
        var on = Add<MainMenuPlatformSpecificActions>("On");
        on.promoCodeButtonLocalize = Add<I2.Loc.Localize>("OnLabel");
        Engine.Step();
        Assert.Equal("common/GIFTCODE", on.promoCodeButtonLocalize.Term);
    }

    [Fact]
    public void M17_ClanViews_CopiesHoldTheirOwnRows()
    {
        var row = Add<ClanListRow>("ClanRow");
        row.clanName = Add<Text>("Name", row.transform);
        var profileRow = Add<ClanPublicProfilePlayerRow>("PlayerRow");
        profileRow.playerNameText = Add<Text>("Player", profileRow.transform);
        var profile = Add<ClanPublicProfileViewer>("Profile");
        profile.window = Go("Window", profile.transform);
        var list = Add<ClanListViewer>("Clans");
        list.rowPrefab = row.gameObject.AddComponent<RectTransform>();

        // Instantiate remaps references to children onto the copy's own children, while the list's
        // rowPrefab, an object outside the copied hierarchy, keeps pointing at the original.
        var copy = Object.Instantiate(row);
        Assert.NotSame(row.clanName, copy.clanName);
        Assert.Same(copy.transform, copy.clanName.transform.parent);
        var profileCopy = Object.Instantiate(profile);
        Assert.Same(profileCopy.transform, profileCopy.window.transform.parent);
        var rowCopy = Object.Instantiate(profileRow);
        Assert.Same(rowCopy.transform, rowCopy.playerNameText.transform.parent);
        Assert.Same(row.transform, Object.Instantiate(list).rowPrefab);
    }

    [Fact]
    public void M14_EmptyQuestSlot_CountsDownToRefill()
    {
        var item = Add<QuestEmptyUIItem>("EmptySlot");
        item.text = Add<Text>("Left");
        item.slotId = 1;
        Engine.Step();
        // Without server timing the slot shows the connection error text.
        Assert.Equal(I2.Loc.ScriptLocalization.Get("CONNECTION_ERROR"), item.text.text);

        var timing = Add<ServerTiming>("Timing");
        // The refill moment is stored per slot id as Unix seconds, five hours and thirty seconds
        // ahead of server time.
        PlayerPrefs.SetString("quest.slotTime1", ServerTiming.ToUnixTime(timing.dateTime.AddHours(5).AddSeconds(30)).ToString());
        Add<Achievements.AchievementsManager>("Achievements");
        Add<Achievements.QuestManager>("Quests");
        // 1.1 seconds lets the quest managers start and the slot show its countdown; the check
        // accepts 05:00:20 to 05:00:29.
        Engine.RunFor(1.1f);
        // Server time runs with the real clock, so a few seconds may already be gone.
        Assert.Contains("05:00:2", item.text.text);
    }
}
