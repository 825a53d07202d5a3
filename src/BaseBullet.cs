/*
 * Each frame, once Init has run, a bullet casts a ray as long as the distance it covers at its
 * speed in that frame. On the first collider that is not its owner's, it hands itself to
 * PlayerCollision for damage, snaps to the hit point, stops and cuts its life to despawnOnHitTime.
 * Armor-piercing bullets first look further along the ray for a critical block. HitEffect then
 * picks effects and sounds from the ship, water or terrain tiers by the local player's distance.
 */
using QuickPool;
using UnityEngine;

public class BaseBullet : MonoBehaviour {
    /// <summary>
    /// Tiers of effects, searched in array order by HitEffect, which takes the first whose distance
    /// exceeds the local player's distance from the bullet.
    /// </summary>
    public HitOptions[] shipHitEffects;
    public HitOptions[] terrainHitEffects;
    public HitOptions[] waterHitEffects;

    public float shipHitOffset;
    public float terrainHitOffset;
    public float waterHitOffset;

    public float backOffset;

    protected float startAngle = 25f;
    
    public float Speed { get; protected set; }
    public float Damage { get; protected set; }
    public bool Hitted { get; set; }
    public float FlameChance { get; protected set; }
    public float SubmersionChance { get; protected set; }
    public BaseNetworkPlayer Owner { get; protected set; }
    public string weaponId { get; protected set; }
    public EquipmentTypes weaponType { get; protected set; }
    public string shipId { get; protected set; }
    public bool IsAP { get; protected set; }
    public float BaseDamageMult { get; protected set; }
    public float CritDamageMult { get; protected set; }

    protected float leftLiveTime;
    protected float defaultLiveTime;
    
    protected bool init;

    protected bool stop;

    public float despawnOnHitTime;
    protected bool forcedDeath;

    public ReattachOnDespawn deattachableTrail;

    /// <summary>
    /// Only when true does a hit pass damage to PlayerCollision; otherwise the bullet still stops
    /// and plays effects.
    /// </summary>
    public bool Activated = false;

    public virtual void Init(BaseNetworkPlayer owner, Equipment weapon, float speed, float damage, float angle, float liveTime) {
        Init(owner, weapon, speed, damage, angle, liveTime, 1f, 1f, 0f, 0f);
    }
    public virtual void Init(BaseNetworkPlayer owner, Equipment weapon, float speed, float damage, float angle, float liveTime, float baseDamageMult, float critDamageMult, float flameChance, float submersionChance) {
        Owner = owner;
        shipId = owner.CurrentShip.id;
        weaponId = weapon.id;
        weaponType = weapon.equipmentType;
        FlameChance = 0f;
        SubmersionChance = 0f;

        Speed = speed;
        Damage = damage;
        startAngle = angle;
        leftLiveTime = liveTime;
        defaultLiveTime = liveTime;
        // Any crit multiplier other than exactly 1 marks the bullet armor-piercing, e.g. 1.5 gives
        // true and the default 1 gives false.
        IsAP = critDamageMult != 1f;
        BaseDamageMult = baseDamageMult;
        CritDamageMult = critDamageMult;
        Hitted = false;

        init = true;
        forcedDeath = false;
    }

    protected virtual void Update()
    {
        if (!init) {
            return;
        }
        if (stop)
        {
            return;
        }
        RaycastHit hit;
        // The ray covers one frame of travel: at speed 300 and 0.02 s per frame it reaches 6 units
        // ahead.
        var rayRange = Speed * Time.deltaTime;
        // A global clear order stops the bullet and starts its short despawn countdown; the
        // raycast below still runs in this same frame.
        if (NetworkObjectManager.instance.destroyAllBulletsOnUpdate)
        {
            stop = true;
            leftLiveTime = despawnOnHitTime;
            forcedDeath = true;
            if (deattachableTrail)
            {
                deattachableTrail.Deattach();
            }
        }
        if (Physics.Raycast(transform.position, transform.forward, out hit, rayRange, Layers.GetPhisicsColliderMask(gameObject.layer)))
        {
            var playerCollision = hit.collider.GetComponent<PlayerCollision>();
            // The owner's own ship colliders are ignored without stopping, so the bullet goes on
            // in later frames.
            if (playerCollision != null && playerCollision.networkPlayer == Owner) {
                return;
            }
            
            if (IsAP)
            {
                // Armor-piercing looks 100 units ahead through every collider, not just the
                // frame's range, to find a critical block behind the first surface.
                var rayHits = Physics.RaycastAll(transform.position, transform.forward, 100, Layers.GetPhisicsColliderMask(gameObject.layer));
                // RaycastAll gives its hits in no set order; nearest first makes the break below
                // stop at the first critical block along the ray.
                System.Array.Sort(rayHits, (a, b) => a.distance.CompareTo(b.distance));
                var findAP = false;
                foreach (var rayHit in rayHits)
                {
                    var collider = rayHit.collider.GetComponent<PlayerCollision>();
                    if (collider && collider.criticalBlock) {
                        collider.CriticalBlockHitted(collider, this);
                        findAP = true;
                        break;
                    }
                }
                // Without a critical block, damage falls back to the collider actually struck, if
                // it carries a PlayerCollision.
                if (!findAP && playerCollision != null && Activated) {
                    playerCollision.Hit(this);
                }
            }
            else if (playerCollision != null && Activated) {
                playerCollision.Hit(this);
            }
            
            // Snap to the contact so effects spawn at the surface, then stop and leave
            // despawnOnHitTime of life.
            transform.position = hit.point;
            stop = true;
            leftLiveTime = despawnOnHitTime;
            forcedDeath = true;

            if (deattachableTrail) {
                deattachableTrail.Deattach();
            }
            // The effect kind is chosen by what was struck: player colliders, the collider named
            // SeaLevelCollider, or the terrain layer; any other collider gets no effect. Only ship
            // effects are parented to the struck transform.
            if (playerCollision != null)
            {
                HitEffect(hit.collider.transform, shipHitEffects, (Vector3.up * shipHitOffset) + (Vector3.forward * -backOffset), true);
            }
            else if (hit.collider.name.Equals("SeaLevelCollider"))
            {
                HitEffect(hit.collider.transform, waterHitEffects, Vector3.up * waterHitOffset, false);
            }
            else if(hit.collider.gameObject.layer == Layers.TerrainLayer)
            {
                HitEffect(hit.collider.transform, terrainHitEffects, Vector3.up * terrainHitOffset, false);
            }
        }
    }

    /// <summary>
    /// Distance tier for HitEffect: distance is the exclusive upper bound of the local player's
    /// distance for which these effects and sounds play.
    /// </summary>
    [System.Serializable]
    public class HitOptions {
        public int distance;
        public GameObject[] hitEffects;
        public AudioClip[] hitSounds;
    }
    /// <summary>
    /// Returns quietly on an empty tier list, while leaving the battle, or with no network manager
    /// or local player.
    /// </summary>
    protected void HitEffect(Transform hitPoint, HitOptions[] options, Vector3 spawnShift, bool attachToParent)
    {
        if (options.Length == 0) {
            return;
        }
        if (BattleManager.ExitInProgress) {
            return;
        }
        if (SingletonObject<NetworkManager>.Instance == null) {
            return;
        }
        var localPlayer = SingletonObject<NetworkManager>.Instance.LocalPlayer;
        if (localPlayer.IsNullOrMissingReference()) {
            return;
        }
        // Tiers should be in ascending distance: with distances 50 and 200, a player 120 away gets
        // the second and one 300 away gets nothing.
        var distance = Vector3.Distance(localPlayer.transform.position, gameObject.transform.position);

        HitOptions option = null;
        foreach (var hitOptions in options) {
            if (distance < hitOptions.distance) {
                option = hitOptions;
                break;
            }
        }
        if (option == null) {
            return;
        }
        
        if (option.hitEffects.Length > 0)
        {
            var renderer = GetComponent<Renderer>();
            // Bullets with no Renderer count as visible; a renderer off screen suppresses the
            // visual effect but not the sound.
            var isVisible = !renderer || renderer.isVisible;
            if (isVisible)
            {
                GameObject effectPrefab = null;
                if (option.hitEffects.Length == 1)
                {
                    effectPrefab = option.hitEffects[0];
                }
                else
                {
                    effectPrefab = option.hitEffects[UnityEngine.Random.Range(0, option.hitEffects.Length)];
                }

                PoolsManager.Spawn(effectPrefab, transform.position + spawnShift, transform.rotation, attachToParent ? hitPoint : null);
            }
        }
        if (option.hitSounds.Length > 0)
        {
            AudioClip sound = null;
            if (option.hitSounds.Length == 1)
            {
                sound = option.hitSounds[0];
            }
            else
            {
                sound = option.hitSounds[UnityEngine.Random.Range(0, option.hitSounds.Length)];
            }

            PoolsManager.PlaySound(sound, transform.position, attachToParent ? hitPoint : null, -1f);
        }
    }
}
