/*
 * Builds the tutorial battle scene in code. An inactive Prefabs holder collects the objects that
 * get spawned or copied later: the ship, cannon, shell, player, bot, chat line, popup and marker.
 * The battle managers and HUD follow; they share the fire button array, and the menu scene's
 * Sound, Currencies and MessageBox set up the shared managers the same way as in the hangar. The
 * tutorial objects come last. The trigger lambdas in the message list call into the mission, HUD,
 * arrow and fire buttons, so those locals must exist before MessageController is built.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Program;

/// <summary>The tutorial battle scene: battle managers and HUD, ship and player prefabs, the tutorial mission and briefing.</summary>
public static class TutorialScene
{
    public static void Build()
    {
        var prefabsObject = new GameObject("Prefabs");
        // The holder is deactivated before anything is parented to it, so Awake never runs on the
        // prefabs made below. Otherwise BaseNetworkPlayer.Awake would register the Player prefab
        // with NetworkManager, which is only added further down.
        prefabsObject.SetActive(false);
        var prefabs = prefabsObject.transform;

        // Battle camera: a child of the CameraControl rig, behind and above the ship and looking a little down.
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        // SetParent with false makes the next two lines local to the CameraControl rig, whose
        // centerPoint is a new Center object.
        camera.transform.SetParent(Add<CameraControl>("CameraControl", c => c.centerPoint = new GameObject("Center").transform).transform, false);
        camera.transform.localPosition = new Vector3(0, 30, -100);
        camera.transform.localRotation = Quaternion.Euler(5, 0, 0);

        // Ship prefab: hull and two main turrets.
        var ship = Child<ShipInventoryItem>(prefabs, "TutorialDestroyer");
        // This uses the same id as the menu's catalogue ship.
        ship.id = "ship_destroyer";
        // The death visuals are one Explosion object under Prefabs and one named audio clip.
        ship.shipEffect = ship.gameObject.AddComponent<ShipEffect>();
        ship.shipEffect.deathExplosionVisual = new[] { Go("Explosion", prefabs) };
        ship.shipEffect.deathExplosionSound = new[] { new AudioClip { name = "Explosion" } };
        var camo = ship.gameObject.AddComponent<ShipCamoApplier>();
        var hull = Child<BoxCollider>(ship, "Hull");
        hull.size = new Vector3(20, 10, 100);
        hull.gameObject.AddComponent<PlayerCollision>();
        Child<MoveAnimation>(ship, "Model");
        // The only fire point is the hull transform, in section 1.
        camo.firePoints = new[] { new ShipCamoApplier.DamagePoint { pos = hull.transform, section = 1 } };
        // Turret0 sits 30 forward and Turret180 sits 30 back, both 5 up. They default to 0 and 180
        // degrees, are limited to -150 to 150, and accept any slot type.
        foreach (int angle in new[] { 0, 180 })
        {
            var mount = Child<MountPoint>(ship, "Turret" + angle);
            mount.slot = SlotTypes.any; mount.angleDefault = angle; mount.minAngle = -150; mount.maxAngle = 150;
            mount.transform.localPosition = new Vector3(0, 5, angle == 0 ? 30 : -30);
        }

        var cannon = Child<MainCannon>(prefabs, "MainCannon");
        // cannon_main fills the main cannon slot, has two barrels and fires the Shell created
        // next.
        cannon.id = "cannon_main"; cannon.equipmentType = EquipmentTypes.MainCannon; cannon.barrels = 2;
        var shell = Child<CannonBullet>(prefabs, "Shell");
        // One empty HitOptions array is shared by ship, water and terrain hits.
        shell.shipHitEffects = shell.waterHitEffects = shell.terrainHitEffects = new BaseBullet.HitOptions[0];
        cannon.bulletPrefab = shell.gameObject;

        // Player prefab, made by the network manager once the scene starts.
        var player = Go("Player", prefabs);
        var view = player.AddComponent<PhotonView>();
        var body = player.AddComponent<Rigidbody>();
        // The body ignores gravity and slows with drag 1, and the player starts on the Blue team.
        body.useGravity = false; body.drag = 1f;
        player.AddComponent<BaseNetworkPlayer>().Team = TeamEnum.Blue;
        player.AddComponent<EquipmentController>().torpedoSight = Go("TorpedoSight", player.transform);
        var avatar = player.AddComponent<BoatAvatar>();
        avatar.rbody = body;
        avatar.TerrainLayer = LayerMask.GetMask("Terrain");
        // Adding the avatar to ObservedComponents makes the PhotonView synchronise its state over
        // the network.
        view.ObservedComponents.Add(avatar);
        avatar.visualMoveVector = Child<VisualMoveVector>(player.transform, "MoveVector");
        avatar.visualMoveVector.arrow = Go("Arrow", avatar.visualMoveVector).transform;

        // The target bot reuses the tutorial ship and has its own PhotonView.
        var bot = Child<BaseBotNetWork>(prefabs, "Target");
        bot.gameObject.AddComponent<PhotonView>();
        bot.ship = ship; bot.NickName = "Target";

        // Battle HUD: fire buttons, one per weapon slot.
        var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
        var buttonsFire = Go("ButtonsFire", canvas);
        // The fire buttons' parent is placed at 1700, 200 in world coordinates.
        buttonsFire.transform.position = new Vector3(1700, 200, 0);
        // fire is shared by three users. BattleManager inits every button on respawn, the HUD
        // viewer holds them, and the DESTROY_TARGET trigger points the arrow at fire[0].
        var fire = new ShootButton[3];
        for (int i = 0; i < 3; i++)
        {
            // Each button gets an Image and a Button whose click calls its OnButton, plus Reload,
            // Icon and Count children. Its slot comes from the loop index.
            fire[i] = Add<ShootButton>("Fire" + i, b =>
            {
                b.gameObject.AddComponent<Image>();
                b.slot = i;
                b.button = b.gameObject.AddComponent<Button>();
                b.button.onClick.AddListener(b.OnButton);
                b.reloadImage = Child<Image>(b, "Reload"); b.pictogram = Child<Image>(b, "Icon"); b.SubCanonCountText = Child<Text>(b, "Count");
            }, buttonsFire.transform);
        }

        // Battle managers.
        Add<Settings>("Settings");
        // These three reuse the menu scene's setup, so sounds, balances, ranks and the message box
        // match the hangar.
        Add<SoundManager>("SoundManager", MainMenuScene.Sound);
        Add<CurrencyManager>("CurrencyManager", MainMenuScene.Currencies);
        Add<MessageBoxManager>("MessageBox", MainMenuScene.MessageBox);
        // Only the return scene is set; no game levels are listed here.
        Add<Bralavik.SceneManager>("SceneManager", s => s.mainMenuSceneName = "Hangar");
        Add<InventoryManager>("InventoryManager", m => m.weaponTypes = new InventoryManager.WeaponTypeInfo[0]);
        // playerPrefab is the inactive Player built above.
        Add<NetworkManager>("NetworkManager", n => n.playerPrefab = player);
        Add<NetworkObjectManager>("NetworkObjectManager", n => n.gameObject.AddComponent<PhotonView>());
        // shootButtons is the fire array. BattleManager.OnMinePlayerRespawn calls Init on each
        // button with the local EquipmentController.
        Add<BattleManager>("BattleManager", b => { b.collisionWarning = Go("CollisionWarning", b, false); b.shootButtons = fire; });
        Add<RecoveryManager>("RecoveryManager");
        Add<PhotonReconnector>("PhotonReconnector");
        Add<RespawnManager>("RespawnManager", r =>
        {
            foreach (var team in new[] { TeamEnum.Blue, TeamEnum.Red })
            {
                // Blue spawns at z 0 facing 0 degrees and Red at z 1500 facing 180, so the two
                // teams face each other along the z axis. points is added to here without being
                // allocated, so it must already exist.
                var point = Child<RespawnManager.RespawnPoint>(r, "Respawn" + team);
                point.team = team;
                point.transform.SetPositionAndRotation(new Vector3(0, 0, team == TeamEnum.Blue ? 0 : 1500), Quaternion.Euler(0, team == TeamEnum.Blue ? 0 : 180, 0));
                r.points.Add(point);
            }
        });
        Add<InputController>("InputController");
        Add<SniperZoom>("SniperZoom", z => z.overlay = Go("Scope", z, false));
        Add<MainCannonAimingHUD>("MainCannonAimingHUD");
        Add<Speedometer>("Speedometer", s => { s.speedText = Child<Text>(s, "Speed"); s.speedFill = Child<Image>(s, "Fill"); s.throttleFill = Child<Image>(s, "Throttle"); });
        Add<HudManager>("HudManager", h =>
        {
            // Two reload bars live inside the MainCannonDecals object, each with a Fill image and
            // a Timer text.
            h.mainCannonDecals = Go("MainCannonDecals", h, false);
            h.reloadBars = new ReloadBar[2];
            for (int i = 0; i < 2; i++)
            {
                h.reloadBars[i] = Child<ReloadBar>(h.mainCannonDecals.transform, "ReloadBar" + i);
                h.reloadBars[i].fillImage = Child<Image>(h.reloadBars[i], "Fill");
                h.reloadBars[i].timerCounter = Child<Text>(h.reloadBars[i], "Timer");
            }
        });
        Add<HpBar>("HpBar", h =>
        {
            // Fill and Hp are children of the Back image rather than of the bar itself.
            h.parentObject = Child<Image>(h, "Back"); h.filImage = Child<Image>(h.parentObject, "Fill"); h.hpText = Child<Text>(h.parentObject, "Hp");
            h.types = new HpBar.HpBarTypes[0];
        }, canvas);
        // hud is kept for the DESTROY_TARGET trigger, which turns the shoot button on.
        var hud = Add<UIElementsViewer>("HUD", u =>
        {
            u.PointScorePanel = Go("PointScore", u); u.ShipControls = Go("ShipControls", u); u.Map = Go("Map", u); u.PointPanel = Go("PointPanel", u);
            u.SniperButton = Go("SniperButton", u); u.ShipPanel = Go("ShipPanel", u); u.PlayerInfoPanel = Go("PlayerInfo", u); u.BriefingPanel = Go("BriefingPanel", u);
            // The three shoot button fields point at the same objects as fire.
            u.ButtonsFire = buttonsFire; u.ShootButton = fire[0].gameObject; u.ShootButton1 = fire[1].gameObject; u.ShootButton2 = fire[2].gameObject;
        }, canvas);
        Add<Achievements.AchievementsOverlay>("AchievementsOverlay", o =>
        {
            var popup = Go("AchievementPopup", prefabs).transform;
            popup.gameObject.AddComponent<CanvasGroup>();
            // The results of these Child calls aren't stored, so the popup carries these parts
            // only as named children. ProgressOverlay sits inside ProgressUnderlay.
            Child<Image>(popup, "Icon"); Child<Text>(popup, "UnlockedTitle"); Child<Text>(popup, "ProgressTitle"); Child<Text>(popup, "Title");
            Child<Image>(Child<Image>(popup, "ProgressUnderlay"), "ProgressOverlay"); Child<Text>(popup, "ProgressText");
            // Popups appear under the overlay itself and stay for 3 seconds.
            o.achievementPrefabForUI = popup.gameObject; o.achievementSpawnPointInUI = o.transform; o.showSeconds = 3f;
        }, canvas);
        Add<LogManager>("LogManager");
        Add<GameEventManager>("GameEventManager");
        Add<ChatController>("Chat", c =>
        {
            c.messageLayer = Go("Messages", c).transform;
            // The chat line prefab lives under Prefabs and gets a Text added to it.
            c.messagePrefab = Child<ChatMessageController>(prefabs, "ChatLine").gameObject;
            c.messagePrefab.AddComponent<Text>();
            c.inputField = Child<InputField>(c, "Input");
            c.ChatButton = Child<Button>(c, "ChatButton");
        });
        Add<MiniMap>("MiniMap", m => m.pointDecals = new[] { Child<Image>(m, "PointDecal") });
        Add<CheckPointManager>("CheckPointManager", c =>
        {
            c.blueScoreText = Child<Text>(c, "BlueScore"); c.redScoreText = Child<Text>(c, "RedScore");
            c.fillPanel = Go("FillPanel", c, false); c.fillImage = Child<Image>(c.fillPanel.transform, "Fill");
        });
        Add<StrategicMap>("StrategicMap", m => m.panel = Go("MapPanel", m));

        // Tutorial: preset ship, arrow, star quest, briefing, mission.
        Add<TutorialController>("TutorialController", t => t.ShipSlots.Add(new TutorialShipSlot
        {
            ShipInventoryItemPrefab = ship, ContainsInventoryItems = new InventoryItem[] { cannon }, SlotNumberList = new[] { 0 },
        }));
        Add<OffScreenTarget>("OffScreenTarget", o => o.Arrow = Go("Arrow", o, false));
        var arrow = Add<TutorialAutoArrow>("TutorialArrow", a => { a.TutorialArrowGO = Go("Arrow", a, false); a.WidthOffset = 100f; }, canvas);
        Add<TutorialQuestController>("TutorialQuest", q =>
        {
            q.StarPanel = Go("StarPanel", q);
            q.Stars = new Image[5];
            // There are five star images, Star0 to Star4, under StarPanel.
            for (int i = 0; i < 5; i++) q.Stars[i] = Child<Image>(q.StarPanel.transform, "Star" + i);
            q.QuestText = Go("QuestText", q);
            q.QuestLeftPanelStar = Child<Image>(q, "QuestStar");
            q.PanelForHide = Go("PanelForHide", q);
            q.MovingStar = Go("MovingStar", q, false);
            q.HardCount = Child<Text>(q, "HardCount");
            q.StarIcon = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); // blank placeholder art
        });

        var mission = Add<Mission1_1>("Mission1_1", m =>
        {
            // The checkpoints at z 400 and 900 and the capture point at 1200 all lie between the
            // Blue spawn at 0 and the Red spawn at 1500.
            m.CheckPointsList = new[] { Go("CheckPoint1", m, false).transform, Go("CheckPoint2", m, false).transform };
            m.CheckPointsList[0].position = new Vector3(0, 0, 400);
            m.CheckPointsList[1].position = new Vector3(0, 0, 900);
            m.CheckPoint = CapturePoint(new Vector3(0, 0, 1200));
            // The bot list names the same Target prefab three times.
            m.BotPrefabList = new[] { bot.gameObject, bot.gameObject, bot.gameObject };
        });

        // The briefing text gets a typewriter animation. briefing is kept because
        // MessageController needs both it and its panel.
        var briefing = Add<BriefingLogic>("Briefing", b => { b.panel = Go("Panel", b, false); b.text = Child<Text>(b.panel.transform, "Text").gameObject.AddComponent<UIAnimationTypewriter>(); });
        Add<MessageController>("MessageController", c =>
        {
            c.briefing = briefing;
            c.textTypeEffect = Child<Text>(c, "QuestText").gameObject.AddComponent<UIAnimationTypewriter>();
            c.MarkerPrefab = Go("Marker", prefabs);
            // The Skip button is a child of the briefing panel, so the briefing must be built
            // before this line runs.
            Child<Button>(briefing.panel.transform, "Skip").onClick.AddListener(c.TrySkipMessage);
            // Worked through the Message helper: WELCOME has timer 3, so EndByTimer is true and
            // WaitingFor is empty. SAIL_TO_CHECKPOINT has timer 0, so it waits for CheckPoint1,
            // and its trigger activates the first checkpoint. WELL_DONE is the only message with
            // next set to false, and its trigger ends the tutorial.
            c.TutorialMessageList = new[]
            {
                Message("WELCOME", timer: 3f),
                Message("SAIL_TO_CHECKPOINT", waitFor: "CheckPoint1", trigger: mission.ActivateFirstCheckPoint),
                Message("NEXT_CHECKPOINT", waitFor: "CheckPoint2"),
                Message("DESTROY_TARGET", waitFor: "FirstTargetDestroyed", trigger: () => { mission.spawnBotClose(0); hud.setActiveShootButton(true); arrow.ShowTutorArrow(fire[0].transform); }),
                Message("CAPTURE_POINT", waitFor: "CaptureCheckPoint", trigger: () => { mission.CheckPointSetActive(); arrow.HideArrow(); }),
                Message("WELL_DONE", timer: 3f, next: false, trigger: mission.EndTutorial),
            };
        });
    }

    /// <summary>
    /// Builds one tutorial message. EndByTimer is true only for a positive timer. triggerEvent is
    /// always a new UnityEvent, so it is never null, and the trigger, if one is given, becomes its
    /// only listener.
    /// </summary>
    static TutorialMessage Message(string text, float timer = 0f, string waitFor = "", bool next = true, UnityAction trigger = null)
    {
        var m = new TutorialMessage { MessageText = text, EndByTimer = timer > 0f, Timer = timer, WaitingFor = waitFor, InvokeNext = next, triggerEvent = new UnityEvent(), MessageToQuest = "" };
        if (trigger != null) m.triggerEvent.AddListener(trigger);
        return m;
    }

    /// <summary>
    /// Creates the tutorial capture point, named A, at the given position. The object stays
    /// inactive while its PhotonView, CheckPoint and mark are set up and is activated last, so the
    /// components' Awake and OnEnable see filled fields.
    /// </summary>
    static GameObject CapturePoint(Vector3 position)
    {
        var go = new GameObject("CapturePoint");
        go.transform.position = position;
        go.SetActive(false);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<PhotonView>().viewID = 10;
        var point = go.AddComponent<CheckPoint>();
        point.PointGameMode = GameModeEnum.Tutorial;
        point.PointName = "A";
        // The mark is a new root object with an alpha animation and an Icon image child.
        point.CheckPointMark = new GameObject("Mark");
        point.CheckPointMark.AddComponent<UIAnimationAlpha>();
        Child<Image>(point.CheckPointMark.transform, "Icon");
        go.SetActive(true);
        return go;
    }
}
