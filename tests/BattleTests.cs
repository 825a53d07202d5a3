/*
 * Battle tests on the EngineTest base. Each test builds a fresh BattleScene and adds players or
 * bots. It then sets input axes or calls game methods directly, advances time with Engine.Step and
 * Engine.RunFor, and checks ships, shells and HUD through their components and SingletonObject
 * instances. The expected numbers come from the scene's setup, such as mount positions and arcs,
 * barrel counts and 10000 hit points per ship, and from the game classes' own tuning, which the
 * inline traces spell out. Small helpers make terrain, bots, capture points and direct shells.
 * Live is how shells and torpedoes in flight are counted.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests : EngineTest
{
    /// <summary>
    /// FindObjectsOfType skips inactive objects, so templates under the inactive Prefabs root never
    /// count; only copies in play do.
    /// </summary>
    static T[] Live<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// Makes a box on the layer named Terrain, at the scene root. B1 builds the boat's TerrainLayer
    /// mask from the same name.
    /// </summary>
    static BoxCollider Terrain(Vector3 pos, Vector3 size)
    {
        var t = MenusScene.Add<BoxCollider>("Terrain");
        t.gameObject.layer = LayerMask.NameToLayer("Terrain");
        t.size = size;
        t.transform.position = pos;
        return t;
    }

    [Fact]
    public void B1_OwnShip_InputRampsSpeedTurnsAvoidsEdgeAndTerrain()
    {
        var s = new BattleScene();
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var boat = me.GetComponent<BoatAvatar>();
        Input.SetAxis("Vertical", 1f);
        Input.SetAxis("Horizontal", 0.5f);
        Engine.RunFor(2f);
        // Forward builds at 0.05 a second; the rudder follows at ManeuverSpeed/100 = 0.4 a second.
        Assert.InRange(boat.currentSpeedRatio, 0.09f, 0.11f);
        Assert.InRange(boat.currentTurnSpeedRatio, 0.49f, 0.51f);
        Assert.True(me.transform.position.z > 0.1f);

        // Past the map radius and heading outward: the ship turns back whatever the rudder says.
        // Its course has curved right, so the centre lies to its right: the rudder goes hard right.
        SingletonObject<RespawnManager>.Instance.mapRadius = 0.01f;
        // With the radius shrunk to almost zero, the ship is outside the edge from the first
        // frame, so the edge rule overrides the 0.5 rudder input.
        Engine.RunFor(1f);
        Assert.True(boat.currentTurnSpeedRatio > 0.8f);

        // Terrain ahead: the warning shows.
        SingletonObject<RespawnManager>.Instance.mapRadius = 3000f;
        // The radius goes back to 3000 first so the edge rule stops steering. The mask is one bit
        // for the Terrain layer, the same layer the helper uses.
        boat.TerrainLayer = 1 << LayerMask.NameToLayer("Terrain");
        // A wall 150 units ahead, 300 wide, reaching from 20 below to 10 above the water line and
        // only 10 deep. Its near face at 145 stays clear of the hull's bow at 50.
        Terrain(me.transform.position + me.transform.forward * 150f + Vector3.down * 5f, new Vector3(300, 30, 10));
        Engine.RunFor(0.1f);
        Assert.True(SingletonObject<BattleManager>.Instance.collisionWarning.activeSelf);
    }

    [Fact]
    public void B2_RemoteShip_FollowsNetworkStateAndSendsTurnAndSpeed()
    {
        var s = new BattleScene();
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var remote = s.Player(2, TeamEnum.Red, new Vector3(0, 0, 500), 10f);
        // Owner 2's view id 2001 belongs to another client, so this ship is driven by the states
        // it receives.
        Assert.False(remote.photonView.isMine);
        var boat = me.GetComponent<BoatAvatar>();
        Input.SetAxis("Vertical", 1f);
        Engine.RunFor(1f);

        // A writing stream captures what the own ship sends after 1 s of full forward.
        var written = new PhotonStream(true, null);
        boat.OnPhotonSerializeView(written, new PhotonMessageInfo());
        var data = written.ToArray();
        // Six values, in the same order as the streams received below: position, heading, a
        // direction vector, time, a float, and the speed as a short in hundredths.
        Assert.Equal(6, data.Length);
        Assert.IsType<float>(data[4]);
        Assert.InRange((short)data[5], (short)190, (short)215); // about 0.05 of 40 = 2 units, sent in hundredths

        var remoteBoat = remote.GetComponent<BoatAvatar>();
        // Heading 3 degrees behind: kept. Heading leading the network one by 10: corrected (the mended check).
        remoteBoat.OnPhotonSerializeView(new PhotonStream(false, new object[] { new Vector3(0, 0, 500), 7f, Vector3.forward, PhotonNetwork.time, 0f, (short)0 }), new PhotonMessageInfo());
        Engine.Step();
        // The remote was built at heading 10. The packet says 7, a gap of 3, which leaves it at
        // 10.
        Assert.InRange(remote.transform.eulerAngles.y, 9.5f, 10.5f);
        // Second state: heading 0 while the remote leads by 10, 20 units further on, at speed 1000
        // hundredths, that is 10 units.
        remoteBoat.OnPhotonSerializeView(new PhotonStream(false, new object[] { new Vector3(0, 0, 520), 0f, Vector3.forward, PhotonNetwork.time, 0f, (short)1000 }), new PhotonMessageInfo());
        Engine.RunFor(1f);
        float heading = remote.transform.eulerAngles.y;
        // After a second the heading has come round to about 0, within a degree either side of
        // 360, and the ship has moved on past 500.
        Assert.True(heading < 1f || heading > 359f);
        Assert.True(remote.transform.position.z > 500.5f);

        // More than 100 units off: snapped to the network position.
        remoteBoat.OnPhotonSerializeView(new PhotonStream(false, new object[] { new Vector3(300, 0, 900), 0f, Vector3.forward, PhotonNetwork.time, 0f, (short)0 }), new PhotonMessageInfo());
        Engine.Step();
        // From about z 510 to (300, 0, 900) is roughly 490 units, well over the 100 limit, so one
        // step puts it at x 300.
        Assert.Equal(300f, remote.transform.position.x, 1);
    }

    [Fact]
    public void B3_Death_ExplodesKeepsWreckForReconnectAndTerrainHitShakesCamera()
    {
        var s = new BattleScene();
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var target = s.Player(2, TeamEnum.Red, new Vector3(0, 0, 800));
        // 20000 exceeds the 10000 hit points, so one call kills. The local player gets the kill as
        // the damage dealer.
        target.TakeDamage(20000f, me);
        Assert.False(target.isLife);
        var info = SingletonObject<PlayerInfo>.Instance;
        Assert.Equal(1, info.GetPlayerStat(PlayerStatsEnum.PlayerKills));
        Assert.Equal(0, info.GetPlayerStat(PlayerStatsEnum.PlayerDeaths));
        // 2.2 s clears the 2 s delay of section 1, BattleScene's only fire point.
        Engine.RunFor(2.2f);
        // Section 1 explodes 2 s after death: its effect and sound.
        Assert.Single(QuickPool.PoolsManager.PlayedSounds);
        // Copies of the explosion template take its name, so their names start with explosion. The
        // template itself is inactive and is not found.
        Assert.Contains(Live<GameObject>(), g => g.name.StartsWith("explosion"));

        var model = target.CurrentShip.gameObject;
        // The target's owner leaves, so the wreck is detached to the scene root and tagged with
        // the owner's nickname.
        target.GetComponent<BoatAvatar>().OnPhotonPlayerDisconnected(new PhotonPlayer(false, 2, "P2"));
        Assert.Null(model.transform.parent);
        Assert.Equal("P2", model.GetComponent<DestroyOnPlayerReconnect>().playerNickname);
        // A player with a different id but the same nickname connects, and the wreck, matched by
        // name, is gone within a step. Unity's == null is true for a destroyed object, hence this
        // comparison.
        PhotonNetwork.SendMonoMessage("OnPhotonPlayerConnected", new PhotonPlayer(false, 3, "P2"));
        Engine.Step();
        Assert.True(model == null);

        // Half a second lets the view settle before its rest position is taken.
        Engine.RunFor(0.5f);
        var rest = s.Camera.transform.localPosition;
        // A 50-unit box placed right on the ship collides with it, which shakes the camera away
        // from rest.
        Terrain(me.transform.position, new Vector3(50, 50, 50));
        Engine.RunFor(0.1f);
        Assert.NotEqual(rest, s.Camera.transform.localPosition);
        Engine.RunFor(1f);
        // Once the shake has ended, the ship is moved. The camera keeps following it at the same
        // offset.
        me.transform.position = new Vector3(300, 0, 200);
        Engine.Step();
        Assert.Equal(me.transform.TransformPoint(rest), s.Camera.transform.position); // settled behind the ship, which it still follows

        // Now the local ship dies: deaths rise to 1 while the earlier kill stays at 1.
        me.TakeDamage(20000f, target);
        Assert.Equal(1, info.GetPlayerStat(PlayerStatsEnum.PlayerDeaths));
        Assert.Equal(1, info.GetPlayerStat(PlayerStatsEnum.PlayerKills));
    }

    [Fact]
    public void B4_Ballistic_ElevationFromDistanceMainOneGunSubsBarrageAndBearingCount()
    {
        var s = new BattleScene();
        var sub = MenusScene.Add<Subcaliber>("Subcaliber");
        // Buttons come first, so BattleManager holds the sub-gun counter the test reads later.
        s.Buttons();
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var ec = me.GetComponent<EquipmentController>();
        // One bot 1000 straight ahead for the main guns, one 800 to the right for the sub-guns.
        var ahead = Bot(s, new Vector3(0, 0, 1000));
        var abeam = Bot(s, new Vector3(800, 0, 0));
        s.AimAt(new Vector3(0, 0, 1000), 0.5f);

        ec.Shoot(0);
        var shells = Live<CannonBullet>();
        Assert.Equal(2, shells.Length); // one turret (the one that bears), two barrels
        foreach (var shell in shells)
        {
            // d = 970 and speed 350: asin(970 * 30 / (2 * 350^2)) - asin(5 / 970) = 6.5 degrees.
            float elevation = Mathf.Asin(shell.transform.forward.y) * Mathf.Rad2Deg;
            Assert.InRange(elevation, 6.3f, 6.8f);
            Assert.InRange(Mathf.DeltaAngle(0, shell.transform.eulerAngles.y), -0.7f, 0.7f);
        }
        ec.Shoot(0);
        Assert.Equal(2, Live<CannonBullet>().Length); // the other turret still turns, the first reloads
        // Four seconds let the shells cover the 1000 units and hit.
        Engine.RunFor(4f);
        Assert.True(ahead.CurrentHp < ahead.MaxHp);

        // Sub-guns on the right: all three bear on a target to the right and fire together.
        var count = SingletonObject<BattleManager>.Instance.shootButtons[1].SubCanonCountText;
        // One step with the view still ahead: the sub-guns' 10 to 170 arcs don't cover dead ahead,
        // so the counter is hidden.
        Engine.Step();
        Assert.False(count.enabled);
        s.AimAt(new Vector3(800, 0, 0), 0.1f);
        // Facing the bot at 90 degrees, all three mounts bear and the counter shows 3.
        Assert.True(count.enabled);
        Assert.Equal("3", count.text);
        ec.Shoot(1);
        // The main-gun shells have landed by now, so only the three sub-gun shells are live.
        Assert.Equal(3, Live<CannonBullet>().Length);
        Engine.RunFor(4f);
        Assert.True(abeam.CurrentHp < abeam.MaxHp);
    }

    static BaseBotNetWork Bot(BattleScene s, Vector3 pos)
    {
        // Each call makes a new bot template and spawns a copy through RespawnManager, then moves
        // the copy to pos.
        var bot = SingletonObject<RespawnManager>.Instance.SpawnTutorialBot(s.BotPrefab().gameObject);
        bot.transform.position = pos;
        return bot.GetComponent<BaseBotNetWork>();
    }

    [Fact]
    public void B5_Torpedo_FirstPressSelectsSecondLaunchesFan()
    {
        var s = new BattleScene();
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var ec = me.GetComponent<EquipmentController>();
        // The view turns to 90 degrees, inside the starboard tube's 45 to 135 arc. 600 is the
        // torpedo's firing range.
        s.AimAt(new Vector3(600, 0, 0), 0.2f);
        // The first press only selects: torpedo aiming mode is on and the sight shows, but nothing
        // is launched.
        ec.Shoot(2);
        Assert.Empty(Live<TorpedoBullet>());
        Assert.True(SingletonObject<CameraControl>.Instance.TorpedoModActive);
        Assert.Equal(ec.slots[2].weapons[0], ec.slots[2].selected); // the starboard tube
        Assert.True(ec.torpedoSight.activeSelf);
        // Pressing another slot leaves torpedo aiming and hides the sight.
        ec.Shoot(0);
        Assert.False(ec.torpedoSight.activeSelf);
        ec.Shoot(2);
        Assert.True(ec.torpedoSight.activeSelf); // back to the same tube
        Assert.Empty(Live<TorpedoBullet>());
        // A second press on the selected tube launches.
        ec.Shoot(2);
        var yaws = Live<TorpedoBullet>().Select(t => t.transform.eulerAngles.y).OrderBy(y => y).ToArray();
        Assert.Equal(3, yaws.Length);
        // The three barrels fan out 2.5 degrees apart around the 90-degree aim.
        Assert.Equal(87.5f, yaws[0], 1);
        Assert.Equal(90f, yaws[1], 1);
        Assert.Equal(92.5f, yaws[2], 1);
        // A single tube launches its torpedo straight along the aim.
        var tube = ec.slots[2].weapons[0];
        // With one barrel the launch goes straight along the given 90-degree rotation, which makes
        // two torpedoes at 90 together with the fan's middle one.
        tube.barrels = 1;
        tube.Launch(Quaternion.Euler(0, 90, 0), 5f, 0f, me);
        Assert.Equal(2, Live<TorpedoBullet>().Count(t => Mathf.Abs(t.transform.eulerAngles.y - 90f) < 0.1f));
    }

    [Fact]
    public void B6_ShellHit_DamagesTargetHullSkipsOwnShipPlaysHitEffect()
    {
        var s = new BattleScene();
        var fx = new GameObject("hitfx");
        fx.transform.SetParent(s.Prefabs.transform);
        var clip = new AudioClip();
        // One hit option reaching 5000 units, beyond the 600-unit shot, with its own effect
        // template and sound clip to look for.
        s.Bullet.GetComponent<CannonBullet>().shipHitEffects = new[] { new BaseBullet.HitOptions { distance = 5000, hitEffects = new[] { fx }, hitSounds = new[] { clip } } };
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var target = s.Player(2, TeamEnum.Red, new Vector3(0, 0, 600));
        s.AimAt(new Vector3(0, 0, 600), 0.5f);
        me.GetComponent<EquipmentController>().Shoot(0);
        Engine.RunFor(4f);
        // Two shells from the bearing bow turret, each dealing 100 as in the hit-rule test, off
        // 10000 hit points.
        Assert.Equal(10000f - 2 * 100f, target.CurrentHp);
        Assert.Equal(10000f, me.CurrentHp);
        // The sound list is keyed by clip, so finding this option's own clip shows the ship-hit
        // option played.
        Assert.Contains(QuickPool.PoolsManager.PlayedSounds, p => p.Key == clip);
    }

    /// <summary>A shell fired by owner from 50 units in front of the target's bow, straight at its middle.</summary>
    static CannonBullet Fire(BattleScene s, BaseNetworkPlayer owner, BaseNetworkPlayer target, float crit)
    {
        // The shell starts 100 units along -z from the target's origin and points +z. With heading
        // 0 the hull spans 50 either side, so the shell meets it after 50 units.
        var shell = Object.Instantiate(s.Bullet, target.transform.position + new Vector3(0, 0, -100), Quaternion.identity).GetComponent<CannonBullet>();
        // Only owner, weapon and the crit value vary here. The other arguments are the same for
        // every shell the tests fire this way.
        shell.Init(owner, s.Cannon, 300f, 100f, 0f, 10f, 1f, crit, 0f, 0f);
        return shell;
    }

    [Fact]
    public void B6_HitRules_CriticalBlockTakesApShellOwnAndRemoteCopiesDealNone()
    {
        var s = new BattleScene();
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        // The target is set apart from the local ship, so shells fired at it don't cross the own
        // hull.
        var target = s.Player(2, TeamEnum.Red, new Vector3(500, 0, 500));
        Fire(s, me, target, 1f);
        Engine.RunFor(1f);
        Assert.Equal(9900f, target.CurrentHp); // hull: damage x base multiplier
        Fire(s, me, target, 3f);
        Engine.RunFor(1f);
        Assert.Equal(9600f, target.CurrentHp); // AP shell: the critical block behind the hull, x3
        // Shells owned by the local ship, flying at it: neither the normal nor the AP shell lowers
        // its hit points.
        Fire(s, me, me, 1f);
        Fire(s, me, me, 3f);
        Engine.RunFor(1f);
        Assert.Equal(10000f, me.CurrentHp); // own ship: skipped
        // A shell owned by the remote player, aimed at the local ship.
        Fire(s, target, me, 1f);
        Engine.RunFor(1f);
        Assert.Equal(10000f, me.CurrentHp); // the copy of a remote owner's shell is not Activated
    }

    [Fact]
    public void B7_WeaponSlots_FireButtonReloadBarAndFireRules()
    {
        var s = new BattleScene();
        var buttons = s.Buttons();
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var ec = me.GetComponent<EquipmentController>();
        // Shows the main-cannon HUD decals, whose children are the reload bars.
        ec.ActivateMainCannonAimongHUDDecals();
        // Aimed 0.3 degrees left of dead ahead (a target of 359.7): the bow turret at 0 is within a degree and may fire.
        var bow = ec.slots[0].weapons[0];
        ec.AimTo(bow.transform.position + new Vector3(-5f, 0, 1000));
        Assert.True(bow.ShootingAvailable);
        // The view then turns dead ahead, so both turrets train on that point over the frames that
        // follow.
        s.AimAt(new Vector3(0, 0, 1000), 0.5f);
        var hud = SingletonObject<HudManager>.Instance;
        Assert.True(buttons[0].gameObject.activeSelf);
        // Loaded at the start: the bar is full and the timer hidden.
        Assert.Equal(1f, hud.reloadBars[0].fillImage.fillAmount);
        Assert.False(hud.reloadBars[0].timerCounter.gameObject.activeSelf);

        // Pressing the main-gun button fires the bow turret's two barrels.
        buttons[0].OnButton();
        Assert.Equal(2, Live<CannonBullet>().Length);
        Engine.RunFor(1f);
        Assert.InRange(hud.reloadBars[0].fillImage.fillAmount, 0.15f, 0.25f); // 1 s of a 5 s reload
        Assert.True(hud.reloadBars[0].timerCounter.gameObject.activeSelf);
        Assert.Equal(SingletonObject<MainCannonAimingHUD>.Instance.reloadColor, hud.reloadBars[0].fillImage.color);
        // Rear turret: 180 degrees to turn at 30 a second, so it bears after 6 s; the front one is loaded by then.
        buttons[0].OnButton();
        Assert.Equal(2, Live<CannonBullet>().Length);
        Engine.RunFor(5f);
        // By now the stern turret has trained round, and its bar shows the complete colour.
        Assert.Equal(SingletonObject<MainCannonAimingHUD>.Instance.completeColor, hud.reloadBars[1].fillImage.color);
        buttons[0].OnButton();
        Assert.Equal(4, Live<CannonBullet>().Length);

        // Under water: no fire.
        me.IsUnderWater = true;
        // Six seconds reload every turret, so only the under-water rule can stop the next press.
        Engine.RunFor(6f);
        int flying = Live<CannonBullet>().Length;
        buttons[0].OnButton();
        // The button is made non-interactable and no shell leaves.
        Assert.False(buttons[0].button.interactable);
        Assert.Equal(flying, Live<CannonBullet>().Length);
    }

    /// <summary>
    /// Records the last event reported. The other hooks do nothing, so the mission adds no
    /// behaviour of its own.
    /// </summary>
    class CaptureMission : MissionEvents
    {
        public string done;
        public override void Start() { }
        public override void PlayerDead() { }
        public override void setEventDone(string Event) { done = Event; }
    }

    [Fact]
    public void B8_CapturePoint_MeterOwnerScoreAndEvent()
    {
        var s = new BattleScene();
        var (manager, map, mission) = Points(s);
        var me = s.Player(1, TeamEnum.Blue, new Vector3(0, 0, 0));
        // A point 50 ahead of the blue ship, within reach from the first frame.
        var point = Point(GameModeEnum.TeamDeathmatch, new Vector3(0, 0, 50));

        // Halfway through the capture, the meter panel is up and about half filled while the point
        // is still neutral.
        Engine.RunFor(5.5f);
        Assert.True(manager.fillPanel.activeSelf);
        Assert.InRange(manager.fillImage.fillAmount, 0.3f, 0.6f);
        Assert.Equal(PointStatus.Neutral, point.Status);
        // By 11.5 s the point is blue and the mission has had the capture event. No score has been
        // counted yet.
        Engine.RunFor(6f);
        Assert.Equal(PointStatus.Blue, point.Status);
        Assert.Equal("CaptureCheckPoint", mission.done);
        Assert.Equal(0, manager.BluePointCount);
        // 7.5 s more of holding gives 5 points, which also show in the blue score text.
        Engine.RunFor(7.5f);
        Assert.Equal(5, manager.BluePointCount);
        Assert.Equal("5", manager.blueScoreText.text);
        // The first mini-map decal takes the allies' colour for a point held by the own team.
        Assert.Equal(SingletonObject<HudManager>.Instance.alliesColor, map.pointDecals[0].color);
    }

    [Fact]
    public void B8_Epicenter_LinkedPointFollowsTheCapturedOne()
    {
        var s = new BattleScene(GameModeEnum.Epicenter);
        Points(s);
        s.Player(1, TeamEnum.Blue, Vector3.zero);
        var parent = Point(GameModeEnum.Epicenter, new Vector3(0, 0, 50));
        // The linked point lies 2000 away, out of the ship's reach, and has a view id different
        // from the first point's.
        var child = Point(GameModeEnum.Epicenter, new Vector3(0, 0, 2000), 2);
        parent.ChildCheckPoint = child;
        // 11.5 s is the capture time from B8. The child turns blue together with its parent.
        Engine.RunFor(11.5f);
        Assert.Equal(PointStatus.Blue, parent.Status);
        Assert.Equal(PointStatus.Blue, child.Status);
    }

    /// <summary>The capture-point HUD, the mini-map with two point decals and the mission, as the battle scene holds them.</summary>
    static (CheckPointManager, MiniMap, CaptureMission) Points(BattleScene s)
    {
        var manager = MenusScene.Add<CheckPointManager>("Points");
        manager.blueScoreText = MenusScene.Add<Text>("blue");
        manager.redScoreText = MenusScene.Add<Text>("red");
        manager.fillPanel = new GameObject("fill");
        manager.fillImage = MenusScene.Add<Image>("fillImage");
        var map = s.Managers.AddComponent<MiniMap>();
        map.pointDecals = new[] { MenusScene.Add<Image>("decal"), MenusScene.Add<Image>("decal2") };
        var mission = s.Managers.AddComponent<CaptureMission>();
        // Set as the static instance so capture events reach this mission.
        MissionEvents.instance = mission;
        return (manager, map, mission);
    }

    /// <summary>A capture point with its scene view id.</summary>
    static CheckPoint Point(GameModeEnum mode, Vector3 pos, int viewId = 1)
    {
        var go = new GameObject("Point");
        // Each point needs its own view id; the default 1 is enough when a test makes a single
        // point.
        go.AddComponent<PhotonView>().viewID = viewId;
        go.AddComponent<MeshRenderer>();
        var point = go.AddComponent<CheckPoint>();
        point.PointGameMode = mode;
        point.CheckPointMark = new GameObject("mark");
        // The mark carries an alpha animation, with an icon image as its child.
        point.CheckPointMark.AddComponent<UIAnimationAlpha>();
        MenusScene.Add<Image>("icon", point.CheckPointMark.transform);
        go.transform.position = pos;
        return point;
    }

    [Fact]
    public void B9_Chat_MessageToAllAndKillFeed()
    {
        var s = new BattleScene();
        // The name that the chat and kill feed show for the local player.
        new GameObject("Info").AddComponent<PlayerInfo>().PlayerName = "Captain";
        // Joins Photon with an empty follow-up action.
        new GameObject("Connector").AddComponent<MainMenuConnector>().JoinPhotonAndExecute(() => { });
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var enemy = s.Player(2, TeamEnum.Red, new Vector3(0, 0, 800));
        var chat = ChatController.Instance;
        chat.inputField.text = "hello";
        // The line reads "name: text" in the allies' colour, and the input is cleared afterwards.
        chat.SendChatMessage();
        var lines = chat.messageLayer.GetComponentsInChildren<Text>();
        Assert.Equal("Captain: hello", lines.Single().text);
        Assert.Equal(SingletonObject<HudManager>.Instance.alliesColor, lines.Single().color);
        Assert.Equal(string.Empty, chat.inputField.text);

        // A kill adds a kill-feed line that names both killer and victim.
        enemy.TakeDamage(20000f, me);
        var kill = chat.messageLayer.GetComponentsInChildren<Text>().Last();
        Assert.Contains("Captain", kill.text);
        Assert.Contains("P2", kill.text);
        // After 7.5 s every line has been removed.
        Engine.RunFor(7.5f);
        Assert.Empty(chat.messageLayer.GetComponentsInChildren<Text>());
    }

    [Fact]
    public void B10_HpBar_OffScreenArrow_CameraFollowsShipAndTurnsByViewInput()
    {
        var s = new BattleScene();
        var bar = MenusScene.Add<HpBar>("HpBar");
        bar.parentObject = MenusScene.Add<Image>("back");
        bar.filImage = MenusScene.Add<Image>("fill");
        bar.hpText = MenusScene.Add<Text>("hp");
        bar.types = new HpBar.HpBarTypes[0];
        var arrow = MenusScene.Add<OffScreenTarget>("Offscreen");
        arrow.Arrow = new GameObject("arrow");
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        var enemy = s.Player(2, TeamEnum.Red, new Vector3(0, 0, 800));

        // 2500 off 10000 leaves 7500, so the text shows that and the fill 0.75.
        me.TakeDamage(2500f, enemy);
        Engine.Step();
        Assert.Equal("HP: 7500/10000", bar.hpText.text);
        Assert.Equal(0.75f, bar.filImage.fillAmount, 3);

        var behind = new GameObject("behind").transform;
        // A point 5000 behind the camera is off screen, so the arrow shows.
        behind.position = new Vector3(0, 0, -5000);
        arrow.setTarget(behind);
        Engine.Step();
        Assert.True(arrow.Arrow.activeSelf);

        // The view follows the own ship and turns round it by the view input: 45 frames at 2 degrees to the right.
        me.transform.position = new Vector3(200, 0, 300);
        Input.SetAxis("Mouse X", 1f);
        Engine.RunFor(0.75f);
        Input.SetAxis("Mouse X", 0f);
        var aim = SingletonObject<CameraControl>.Instance.GetAimPoint();
        // A 90-degree turn to the right from +z puts the aim point on the +x side of the ship at
        // (200, 0, 300), level with its z.
        Assert.True(aim.x > 300f);
        Assert.Equal(300f, aim.z, 1);
        // The tilt stops at its limits: level with the horizon, and 30 degrees down.
        Input.SetAxis("Mouse Y", 100f);
        Engine.Step();
        // Tilted level with the horizon, GetAimPoint gives Vector3.zero.
        Assert.Equal(Vector3.zero, SingletonObject<CameraControl>.Instance.GetAimPoint());
        Input.SetAxis("Mouse Y", -100f);
        Engine.Step();
        // The rest tilt of 5 plus the 30-degree limit makes 35.
        Assert.Equal(35f, s.Camera.transform.eulerAngles.x, 1);

        // Death hides the bar's panel.
        me.TakeDamage(10000f, enemy);
        Engine.Step();
        Assert.False(bar.parentObject.gameObject.activeSelf);
    }

    [Fact]
    public void B11_Hud_StartsHiddenShownAndHiddenOnCall()
    {
        var s = new BattleScene();
        var ui = MenusScene.Add<UIElementsViewer>("HUD");
        // Every public GameObject field gets its own object, so whichever parts the viewer touches
        // exist.
        foreach (var f in typeof(UIElementsViewer).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            f.SetValue(ui, new GameObject(f.Name));
        var special = s.Managers.AddComponent<SpecialUIElementsManager>();
        special.OxygenBar = new GameObject("oxygen");
        var me = s.Player(1, TeamEnum.Blue, Vector3.zero);
        // After one step the HUD parts and the oxygen bar are all hidden.
        Engine.Step();
        Assert.False(ui.ShootButton.activeSelf);
        Assert.False(ui.ShipControls.activeSelf);
        Assert.False(special.OxygenBar.activeSelf);

        ui.setActiveShootButton(true);
        ui.setActiveShipControls(true);
        // Going under water shows the oxygen bar.
        me.IsUnderWater = true;
        Engine.Step();
        Assert.True(ui.ButtonsFire.activeSelf && ui.ShootButton.activeSelf && ui.ShipControls.activeSelf);
        Assert.True(SingletonObject<HudManager>.Instance.mainCannonDecals.activeSelf);
        Assert.True(special.OxygenBar.activeSelf);

        // setActiveAllFireButtons(false) hides the shoot and sniper buttons together.
        ui.setActiveAllFireButtons(false);
        ui.setActiveShipControls(false);
        me.IsUnderWater = false;
        Engine.Step();
        Assert.False(ui.ShootButton.activeSelf || ui.SniperButton.activeSelf || ui.ShipControls.activeSelf || special.OxygenBar.activeSelf);
    }

    [Fact]
    public void E24_Reconnect_OwnShipBackWithMarkedValuesRestored()
    {
        // Constants, player name and connection come first. The 0.2 s run lets the join finish, so
        // BattleScene finds a room and does not go offline.
        new GameObject("Constants").AddComponent<Constants>();
        new GameObject("Info").AddComponent<PlayerInfo>().PlayerName = "Captain";
        new GameObject("Connector").AddComponent<MainMenuConnector>().JoinPhotonAndExecute(() => PhotonNetwork.CreateRoom("battle"));
        Engine.RunFor(0.2f);
        var s = new BattleScene();
        s.Managers.AddComponent<PhotonReconnector>();
        var inventory = SingletonObject<InventoryManager>.Instance;
        // The ship template is added to the inventory and set as current before the spawn.
        inventory.AddPlayerItem(s.Ship);
        inventory.SetCurrentShip(s.Ship);
        // An unspawned player under the inactive Prefabs becomes the network template.
        SingletonObject<NetworkManager>.Instance.playerPrefab = s.Player(1, TeamEnum.Blue, Vector3.zero, spawn: false, parent: s.Prefabs.transform).gameObject;
        Input.SetAxis("Vertical", 1f);
        // Two seconds let NetworkManager spawn the local ship and build speed under full forward.
        Engine.RunFor(2f);
        var ship = SingletonObject<NetworkManager>.Instance.LocalPlayer.GetComponent<BoatAvatar>();
        Assert.Equal(PhotonNetwork.player.ID, ship.photonView.ownerId);
        float speed = ship.currentSpeedRatio;
        Assert.True(speed > 0.05f);

        // The drop starts the reconnector at once and counts one disconnect.
        PhotonNetwork.DropConnection();
        Assert.True(PhotonReconnector.IsTryingToReconnect);
        Assert.Equal(1, SingletonObject<PlayerInfo>.Instance.DisconnectCount);
        Engine.RunFor(0.1f);
        var back = SingletonObject<NetworkManager>.Instance.LocalPlayer;
        // 0.1 s later the old ship is gone and a live one stands in the rejoined room.
        Assert.True(ship == null && back.isLife && PhotonNetwork.inRoom);
        Assert.False(PhotonReconnector.IsTryingToReconnect);
        Assert.True(back.GetComponent<BoatAvatar>().currentSpeedRatio > speed / 2); // the speed kept, not built up again from rest

        // Chat still sends under the player's name after the rejoin.
        ChatController.Instance.inputField.text = "back";
        ChatController.Instance.SendChatMessage();
        Assert.Equal("Captain: back", ChatController.Instance.messageLayer.GetComponentsInChildren<Text>().Single().text);
    }
}
