/*
 * Builds a battle in a Photon room, offline unless one is already joined. Templates for the ship,
 * shells, torpedo and the three weapons sit under an inactive Prefabs root. A "Battle" object
 * carries the managers and HUD parts, and a camera hangs under the CameraControl rig. Tests
 * construct it first. They then call Player to make ships, which are fitted through ShipInfo with
 * Cannon, Sub and Torp in their slots. Buttons makes the fire buttons, which it registers on
 * BattleManager, and BotPrefab makes bot templates. AimAt turns the view through the same "Mouse
 * X" and "Mouse Y" axes the player uses, one engine step per frame. The tests reach the components
 * afterwards through SingletonObject<T>.Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MenusScene;

/// <summary>Builds the battle scene objects as the scene file would: managers, ship and weapon prefabs, players.</summary>
public class BattleScene
{
    /// <summary>
    /// Prefabs is the inactive root for every template. Managers is the "Battle" object, and the
    /// tests add further components to it later, such as MiniMap and PhotonReconnector.
    /// </summary>
    public GameObject Prefabs, Managers, Camera;
    public ShipInventoryItem Ship;
    public MainCannon Cannon;
    public SubCannon Sub;
    public Torpedo Torp;
    public GameObject Bullet, TorpedoShell, Explosion;
    public Text ChatInput;

    public BattleScene(GameModeEnum mode = GameModeEnum.TeamDeathmatch)
    {
        // A room that is already joined is kept, as in the reconnect test, which connects through
        // MainMenuConnector first. Only without one does the scene switch Photon to offline mode
        // and create the room "battle".
        if (!PhotonNetwork.inRoom)
        {
            PhotonNetwork.offlineMode = true;
            PhotonNetwork.CreateRoom("battle");
        }
        Prefabs = new GameObject("Prefabs");
        // Set inactive, so every template parented under it is inactive in the hierarchy and its
        // scripts don't run in the scene.
        Prefabs.SetActive(false);

        // The camera sits under the CameraControl rig, behind and above the ship, looking a little down.
        Camera = new GameObject("Camera");
        // Tagged MainCamera, so lookups by that tag find this camera.
        Camera.tag = "MainCamera";
        Camera.AddComponent<Camera>();
        Camera.AddComponent<CameraShake>();
        // The rig is a fresh object, and its CameraControl is the
        // SingletonObject<CameraControl>.Instance that the next lines and AimAt use.
        Camera.transform.SetParent(new GameObject("CameraRig").AddComponent<CameraControl>().transform);
        Camera.transform.localPosition = new Vector3(0, 30, -100);
        Camera.transform.localRotation = Quaternion.Euler(5, 0, 0);
        SingletonObject<CameraControl>.Instance.centerPoint = new GameObject("center").transform;

        Managers = new GameObject("Battle");
        Managers.AddComponent<PhotonView>();
        Managers.AddComponent<RecoveryManager>();
        Managers.AddComponent<PlayerInfo>(); // kept from the menu
        MenusScene.Sound();
        // An empty array, not null, so the inventory lists no weapon types.
        Managers.AddComponent<InventoryManager>().weaponTypes = new InventoryManager.WeaponTypeInfo[0];
        Managers.AddComponent<NetworkManager>().CurrentMode = mode;
        Managers.AddComponent<NetworkObjectManager>();
        var battle = Managers.AddComponent<BattleManager>();
        // Starts inactive. B1 expects it to be switched on when terrain lies ahead of the own
        // ship.
        battle.collisionWarning = new GameObject("warning");
        battle.collisionWarning.SetActive(false);
        var respawn = Managers.AddComponent<RespawnManager>();
        // Blue spawns at the origin facing +z and Red 1000 units ahead facing back at 180 degrees,
        // so the teams start face to face.
        foreach (var team in new[] { TeamEnum.Blue, TeamEnum.Red })
        {
            var point = Add<RespawnManager.RespawnPoint>("point" + team);
            point.team = team;
            point.transform.position = new Vector3(0, 0, team == TeamEnum.Blue ? 0 : 1000);
            point.transform.rotation = Quaternion.Euler(0, team == TeamEnum.Blue ? 0 : 180, 0);
            respawn.points.Add(point);
        }
        Managers.AddComponent<InputController>();
        var zoom = Managers.AddComponent<SniperZoom>();
        zoom.overlay = new GameObject("scope");
        var speed = Managers.AddComponent<Speedometer>();
        speed.speedText = Add<Text>("speed"); speed.speedFill = Add<Image>("fill"); speed.throttleFill = Add<Image>("throttle");
        var hud = Managers.AddComponent<HudManager>();
        hud.mainCannonDecals = new GameObject("decals");
        hud.mainCannonDecals.SetActive(false);
        // One bar per main turret, bow first, in the order of the two slot-any mounts below. Each
        // bar has its fill image and timer as children, and all of it sits under the decals object
        // that starts hidden.
        hud.reloadBars = new ReloadBar[2];
        for (int i = 0; i < 2; i++)
        {
            hud.reloadBars[i] = Add<ReloadBar>("bar" + i, hud.mainCannonDecals.transform);
            hud.reloadBars[i].fillImage = Add<Image>("fill", hud.reloadBars[i].transform);
            hud.reloadBars[i].timerCounter = Add<Text>("timer", hud.reloadBars[i].transform);
        }
        Managers.AddComponent<MainCannonAimingHUD>();
        Managers.AddComponent<LogManager>();
        Managers.AddComponent<GameEventManager>();
        var chat = Add<ChatController>("Chat");
        chat.messageLayer = new GameObject("messages").transform;
        // The line template lives under Prefabs with a Text on it. Sent lines therefore show up as
        // Text components under messageLayer, which is what the chat tests count.
        chat.messagePrefab = Add<ChatMessageController>("line", Prefabs.transform).gameObject;
        chat.messagePrefab.AddComponent<Text>();
        chat.inputField = Add<InputField>("input");
        chat.ChatButton = Add<Button>("chatButton");

        // Ship prefab: hull, a critical block, two main turrets (slot any), three sub-gun mounts (slot1), two torpedo tubes (slot2).
        Ship = Add<ShipInventoryItem>("Ship", Prefabs.transform);
        Ship.id = "ship1";
        Ship.shipEffect = Ship.gameObject.AddComponent<ShipEffect>();
        Explosion = new GameObject("explosion");
        Explosion.transform.SetParent(Prefabs.transform);
        Ship.shipEffect.deathExplosionVisual = new[] { Explosion };
        Ship.shipEffect.deathExplosionSound = new[] { new AudioClip() };
        var camo = Ship.gameObject.AddComponent<ShipCamoApplier>();
        // The hull collider is 20 wide, 10 high and 100 long, centred on the ship, so it spans z
        // from -50 to 50.
        var hull = Add<BoxCollider>("Hull", Ship.transform);
        hull.size = new Vector3(20, 10, 100);
        hull.gameObject.AddComponent<PlayerCollision>();
        // The 5-unit magazine sits at the hull's centre, inside it, and is flagged as the critical
        // block that AP shells reach in the hit-rule test.
        var crit = Add<BoxCollider>("Magazine", Ship.transform);
        crit.size = new Vector3(5, 5, 5);
        crit.gameObject.AddComponent<PlayerCollision>().criticalBlock = true;
        Add<MoveAnimation>("Model", Ship.transform);
        // A single fire point, on the hull, in section 1. The death test waits for that section's
        // explosion.
        camo.firePoints = new[] { new ShipCamoApplier.DamagePoint { pos = hull.transform, section = 1 } };
        // The bow turret is 30 units forward facing 0 and the stern turret 30 aft facing 180, each
        // with a -150 to 150 arc. The sub-guns sit at x 8 and z 0, 10, 20, facing 90 with a 10 to
        // 170 arc. The tubes sit at x 8 and x -8, facing 90 and -90 with 90-degree arcs. The tests
        // rely on this order, for instance slot 2's first weapon being the starboard tube.
        Mount(SlotTypes.any, 0, new Vector3(0, 5, 30), -150, 150);
        Mount(SlotTypes.any, 180, new Vector3(0, 5, -30), -150, 150);
        for (int i = 0; i < 3; i++) Mount(SlotTypes.slot1, 90, new Vector3(8, 5, i * 10), 10, 170);
        Mount(SlotTypes.slot2, 90, new Vector3(8, 2, 0), 45, 135);
        Mount(SlotTypes.slot2, -90, new Vector3(-8, 2, 0), -135, -45);

        var shell = Add<CannonBullet>("Shell", Prefabs.transform);
        // Empty arrays, not null, so no hit effects play unless a test such as B6 puts its own
        // into shipHitEffects.
        shell.shipHitEffects = shell.waterHitEffects = shell.terrainHitEffects = new BaseBullet.HitOptions[0];
        Bullet = shell.gameObject;
        TorpedoShell = Add<TorpedoBullet>("TorpedoShell", Prefabs.transform).gameObject;
        Cannon = Add<MainCannon>("MainCannon", Prefabs.transform);
        // With two barrels, one bearing turret puts two shells in the air per press in the tests.
        Cannon.id = "cannon"; Cannon.equipmentType = EquipmentTypes.MainCannon; Cannon.bulletPrefab = Bullet; Cannon.barrels = 2;
        Sub = Add<SubCannon>("SubCannon", Prefabs.transform);
        Sub.id = "sub"; Sub.equipmentType = EquipmentTypes.SubCannons; Sub.bulletPrefab = Bullet;
        Torp = Add<Torpedo>("Torpedo", Prefabs.transform);
        // Three barrels give the three-torpedo fan in B5. The characteristics set shell damage
        // 2000, shell speed 20 and firing range 600.
        Torp.id = "torpedo"; Torp.equipmentType = EquipmentTypes.Torpedo; Torp.bulletPrefab = TorpedoShell; Torp.barrels = 3;
        Torp.baseСharacteristics = new[] { new CharacteristicsInfo(CharacteristicsEnum.ShellDamage, 2000), new CharacteristicsInfo(CharacteristicsEnum.ShellSpeed, 20), new CharacteristicsInfo(CharacteristicsEnum.FiringRange, 600) };
    }

    /// <summary>Holds the view's centre on a point on the sea for that time as the player does: feeds the view axes each frame.</summary>
    public void AimAt(Vector3 point, float seconds)
    {
        // turnSpeed is read as degrees turned per unit of axis input. Dividing each frame's
        // angular gap by it therefore asks for the whole gap in one step. With a turnSpeed of 2, a
        // point 90 degrees to the right gives Mouse X 45.
        float degreesPerUnit = SingletonObject<CameraControl>.Instance.turnSpeed;
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            // The gap is recomputed every frame from the camera's actual angles, so the input
            // shrinks as the view closes on the point and follows it if the ship moves. DeltaAngle
            // keeps each gap within -180 to 180, so the view turns the short way.
            Vector3 wanted = Quaternion.LookRotation(point - Camera.transform.position).eulerAngles, now = Camera.transform.eulerAngles;
            Input.SetAxis("Mouse X", Mathf.DeltaAngle(now.y, wanted.y) / degreesPerUnit);
            // Negated because eulerAngles.x grows as the view tilts down: a point below the view
            // gives a positive gap and so a negative Mouse Y.
            Input.SetAxis("Mouse Y", -Mathf.DeltaAngle(now.x, wanted.x) / degreesPerUnit);
            Engine.Step();
        }
        // Both axes are zeroed afterwards, so later frames in the test don't keep turning the
        // view.
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
    }

    public ShootButton[] Buttons()
    {
        // One button per slot: 0 for the main cannon, 1 for the sub-cannons and 2 for the
        // torpedoes. These match the indices the tests pass to EquipmentController.Shoot.
        var buttons = new ShootButton[3];
        for (int i = 0; i < 3; i++)
        {
            var go = new GameObject("shoot" + i);
            go.AddComponent<Image>();
            buttons[i] = go.AddComponent<ShootButton>();
            buttons[i].slot = i;
            buttons[i].button = go.AddComponent<Button>();
            buttons[i].reloadImage = Add<Image>("reload", go.transform);
            buttons[i].pictogram = Add<Image>("icon", go.transform);
            buttons[i].SubCanonCountText = Add<Text>("count", go.transform);
        }
        // Registered on BattleManager. B4 and B7 call this before they create the player.
        SingletonObject<BattleManager>.Instance.shootButtons = buttons;
        return buttons;
    }

    void Mount(SlotTypes slot, int angle, Vector3 pos, float min, float max)
    {
        // Each call adds a MountPoint child to the ship template at a local position, with its
        // default heading and the arc limits it may turn through, all in degrees.
        var mount = Add<MountPoint>("mount", Ship.transform);
        mount.slot = slot; mount.angleDefault = angle; mount.minAngle = min; mount.maxAngle = max;
        mount.transform.localPosition = pos;
    }

    /// <summary>The ship with main cannon, sub-cannons and torpedoes fitted.</summary>
    public InventoryInfoItem ShipInfo()
    {
        // Builds a new tree on each call: the ship with count 1, and the three weapons marked used
        // and placed in the slots the mounts offer.
        var info = new InventoryInfoItem(Ship, 1);
        foreach (var (item, slot) in new (InventoryItem, SlotTypes)[] { (Cannon, SlotTypes.any), (Sub, SlotTypes.slot1), (Torp, SlotTypes.slot2) })
            info.containsItems.Add(new InventoryInfoItem(item, 1) { isUsed = true, Slot = slot });
        return info;
    }

    /// <summary>A player ship object: view owned by owner (1 = this client, made here with no id of its own), rigidbody, avatar, weapons; spawned at pos.</summary>
    public BaseNetworkPlayer Player(int owner, TeamEnum team, Vector3 pos, float heading = 0, bool spawn = true, Transform parent = null)
    {
        // A null parent keeps the object at the scene root. E24 passes Prefabs, so the player
        // stays an inactive template for NetworkManager to copy.
        var go = new GameObject("Player" + owner);
        go.transform.SetParent(parent);
        go.transform.SetPositionAndRotation(pos, Quaternion.Euler(0, heading, 0));
        var view = go.AddComponent<PhotonView>();
        // For example, owner 2 gets view id 2001, which keeps it apart from the local view. B2
        // checks that such a view is not this client's.
        if (owner != 1) view.viewID = owner * 1000 + 1; // the others' ids come from their clients
        var body = go.AddComponent<Rigidbody>();
        var player = go.AddComponent<BaseNetworkPlayer>();
        player.Team = team;
        if (owner != 1) player.NickName = "P" + owner; // the own name comes from the connection
        var ec = go.AddComponent<EquipmentController>();
        ec.torpedoSight = new GameObject("sight");
        var avatar = go.AddComponent<BoatAvatar>();
        avatar.rbody = body;
        avatar.visualMoveVector = Add<VisualMoveVector>("move", go.transform);
        avatar.visualMoveVector.arrow = new GameObject("arrow").transform;
        // With spawn false the ship is left unfitted for another system to spawn, as E24 does
        // through NetworkManager.
        if (spawn) player.Spawn(ShipInfo());
        return player;
    }

    public BaseBotNetWork BotPrefab()
    {
        // Makes a new template under Prefabs on every call, with its own PhotonView and the shared
        // ship template. The tests' Bot helper hands it to RespawnManager.SpawnTutorialBot.
        var bot = Add<BaseBotNetWork>("Bot", Prefabs.transform);
        bot.gameObject.AddComponent<PhotonView>();
        bot.ship = Ship;
        bot.NickName = "Bot";
        return bot;
    }
}
