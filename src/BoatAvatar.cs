/*
 * Drives a networked ship's movement. The owning client turns input into smoothed speed and turn
 * ratios and applies them as rigidbody forces, while remote copies steer toward a position
 * predicted from the last network update. Spawn must run first: it builds the model, caches the
 * ship and sets active, which gates both Update and FixedUpdate. FixedUpdate measures actual speed
 * from the position change since the previous step, then hands control to LocalBehavior or
 * NetworkBehavior, and both of these end in Move. Die and Leave stop the ship, and Die also plays
 * staggered explosion and bubble effects through coroutines.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoatAvatar : BaseNetworkAvatar
{
	/// <summary>
	/// Speed scale used by Move to turn speed into torque, and the cap on the corrective force in
	/// NetworkBehavior.
	/// </summary>
	public const float topSpeed = 50;

    public Rigidbody rbody;

    /// <summary>
    /// Change in speed ratio per second toward the target. Forward is the slower rate, and both
    /// rates are added when the ratio must cross or reach zero.
    /// </summary>
    protected float accelerationForward = 0.05f;
    protected float accelerationBackward = 0.1f;
    protected float realSpeed = 0f;
    /// <summary>
    /// Signed measured speed of the local non-bot player, shared statically; it is negative when
    /// moving backward.
    /// </summary>
    public static float playerRealSpeed;
    protected bool realSpeedForward = true;

    protected Vector2 networkInput;
    /// <summary>
    /// Turn and speed last received from the owner in OnPhotonSerializeView; speed arrives with two
    /// decimals.
    /// </summary>
    protected float networkSpeed, networkTurn;
    public VisualMoveVector visualMoveVector;

    protected EquipmentController equipmentController;
    protected GameObject model;
    protected BaseNetworkPlayer baseNetworkPlayer;

    protected bool active;
    protected bool dying;

    protected BoxCollider hullCollider;
    /// <summary>
    /// Position at the previous physics step, used to derive realSpeed.
    /// </summary>
    protected Vector3 lastpos = Vector3.zero;
    protected float oldSpeed;

    /// <summary>
    /// Speeds above 60 are compressed so they approach 80 but never reach it: a stat of 80 gives 60
    /// + 20 / (1 + 1) = 70. Returns 0 until the ship has cached characteristics.
    /// </summary>
    public float maxSpeedForward
    {
        get
        {
            if (currentShip == null || currentShip.CachedCharacteristics.Count == 0)
            {
                return 0;
            }
            float speed = currentShip.CachedCharacteristics[CharacteristicsEnum.Speed];
            if (speed > 60)
            {
                speed = 60 + (speed - 60) / (1 + 0.05f * (speed - 60));
            }
            return speed;
        }
    }
    /// <summary>
    /// Reverse is capped at 40% of forward speed. The turn values fall back to 5 and 0.4 before
    /// characteristics exist, and a Maneuverability of 50 gives a max turn of 5.
    /// </summary>
    protected float maxSpeedBackward { get { return maxSpeedForward * 0.4f; } }
    protected float maxTurnSpeed { get { return currentShip != null && currentShip.CachedCharacteristics.Count > 0 ? (currentShip.CachedCharacteristics[CharacteristicsEnum.Maneuverability] / 10f) : 5f; } }
    protected float accelerationTurn { get { return currentShip != null && currentShip.CachedCharacteristics.Count > 0 ? (currentShip.CachedCharacteristics[CharacteristicsEnum.ManeuverSpeed] / 100f) : 0.4f; } }

    /// <summary>
    /// Both ratios stay within [-1, 1]; they are multiplied by the max values to get the actual
    /// speed and turn.
    /// </summary>
    [RecoveryVariableAttribute]
	public float currentSpeedRatio { get; protected set; }

    [RecoveryVariableAttribute]
    public float currentTurnSpeedRatio { get; protected set; }
    
    protected float currentTurn { get { return currentTurnSpeedRatio * maxTurnSpeed; } }
	/// <summary>
	/// A positive ratio scales by the forward max; zero or negative scales by the backward max.
	/// </summary>
	public float currentSpeed { get { return currentSpeedRatio * (currentSpeedRatio > 0 ? maxSpeedForward : maxSpeedBackward); } }

    public float GetRealSpeed()
    {
        return realSpeed;
    }

    public LayerMask TerrainLayer;
    /// <summary>
    /// True while the forward rays hit terrain, so the turn direction is chosen only on the first
    /// step of contact and kept afterwards.
    /// </summary>
    private bool HasCollision;
    public bool debugSpeed;
	public ShipInventoryItem currentShip { get;protected set; }

    protected override void Awake()
    {
        base.Awake();
        
		equipmentController = GetComponent<EquipmentController>();
		baseNetworkPlayer = GetComponent<BaseNetworkPlayer>();

        // The move-vector indicator is shown only on the owning client.
        if (visualMoveVector)
        {
            visualMoveVector.gameObject.SwitchActive(photonView.isMine);
        }
    }

    public virtual bool IsBot()
    {
        return false;
    }

    public override GameObject Spawn(InventoryInfoItem shipInfo)
    {
        // Destroys the previous model so a respawn does not leave the old one behind.
        if (model != null)
            Destroy(model);

        model = equipmentController.SwitchShip(shipInfo).gameObject;
        currentShip = equipmentController.currentShip;
       	currentShip.Init(shipInfo);

       	equipmentController.SetElite(shipInfo.IsEliteShip());

        // Owner-only setup: HUD, input reset, engine sound and main-player animation flag.
        if (photonView.isMine)
        {
            if(Subcaliber.Instance)
            {
                Subcaliber.Instance.Init(equipmentController);
            }

            if(BattleManager.Instance != null)
            {
			    BattleManager.Instance.OnMinePlayerRespawn(equipmentController);
            }

			ResetControl();
            visualMoveVector.OnSpawnShip(currentShip);

            if(currentShip.shipEffect)
            {
                SingletonObject<SoundManager>.Instance.PlayShipEffect(currentShip.shipEffect);
            }

            model.GetComponentInChildren<MoveAnimation>().isMainPlayer = true;
        }

        // Resets speed tracking at the spawn point, so the first FixedUpdate does not read the
        // jump from the old position as speed.
        realSpeed = 0;
        oldSpeed = 0;
        lastpos = transform.position;
        active = true;
        dying = false;
        // The hull collider is the first enabled BoxCollider among the children; First throws if
        // there is none.
        hullCollider = GetComponentsInChildren<BoxCollider>().First(x => x.enabled);
        return model;
    }

    protected virtual void Update()
    {
        if (!active)
        {
            return;
        }

        // Aiming runs every frame, only for the owner, once the game has begun and a model exists.
        if (model != null && NetworkObjectManager.instance.GameHasBegun && photonView.isMine)
        {
            Aiming();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (!active)
        {
            return;
        }

        // Разрушение корабля после выхода из игры, но существование волн
        if (BattleManager.ExitInProgress)
        {
            return;
        }

        // Speed is the distance moved since the last physics step divided by the step length: 1
        // unit in a 0.02 s step reads as 50.
        float distance = Vector3.Distance(lastpos, transform.position);
        realSpeed = distance / Time.fixedDeltaTime;
        if (photonView.isMine && !IsBot())
        {
            // Adding the forward unit vector to the step's forward projection gives a magnitude of
            // at least 1 when moving forward. A backward step of 0.3 gives 0.7, which marks
            // backward motion.
            realSpeedForward = (Vector3.Project(transform.position - lastpos, transform.forward) + transform.forward).magnitude >= 1;            
            playerRealSpeed = realSpeed * (realSpeedForward ? 1 : -1);
            SingletonObject<SoundManager>.Instance.setEngineSpeed(SingletonObject<InputController>.Instance.MoveValue.y, currentShip.shipEffect);
        }
        oldSpeed = realSpeed;
        lastpos = transform.position;

        // The owner applies its input here, and other clients follow the network state.
        if (model != null && NetworkObjectManager.instance.GameHasBegun)
        {
            if (photonView.isMine)
            {
                LocalBehavior();
            }
            else
            {
                NetworkBehavior();
            }
        }
    }

    protected void Aiming()
    {
        if(dying)
        {
            return;
        }
        Vector3 aimPoint = SingletonObject<CameraControl>.Instance.GetAimPoint();
        // A zero aim point falls back to pointing the equipment along the main camera's forward
        // direction.
        if (aimPoint != Vector3.zero)
        {
            equipmentController.AimTo(aimPoint);
        }
        else
        {
            equipmentController.SetDirection(Camera.main.transform.forward);
        }
    }

    float TerrainCheckDistance = 300f;
    int Rot = +1;

    protected virtual void CheckTerrainCollision()
    {
        RaycastHit hitInfoFirst;
        float firstDistance = 0f;

        // Two rays start 5 units below the ship, angled slightly left and right of forward, and
        // look up to 300 units ahead for terrain. A distance of 0 means that ray hit nothing.
        Vector3 rayStart = transform.position + transform.up * -5f;

        if (Physics.Raycast(rayStart, transform.forward - 0.05f * transform.right, out hitInfoFirst, TerrainCheckDistance, (int)TerrainLayer))
        {
            firstDistance = hitInfoFirst.distance;
        }

        RaycastHit hitInfoSecond;
        float secondDistance = 0f;
        if (Physics.Raycast(rayStart, transform.forward + 0.05f * transform.right, out hitInfoSecond, TerrainCheckDistance, (int)TerrainLayer))
        {
            secondDistance = hitInfoSecond.distance;
        }

        if (firstDistance != 0 || secondDistance != 0)
        {
            // The warning is shown only to the local player, but the steering torque below applies
            // to bots too.
            if (baseNetworkPlayer == SingletonObject<NetworkManager>.Instance.LocalPlayer)
            {
                SingletonObject<BattleManager>.Instance.ShowCollisionWarning();
            }

            if (!HasCollision)
            {
                // Turns away from the nearer side: if the left ray is closer (say 40 against 60),
                // Rot becomes 1. With a single hit, Rot turns away from the side that hit.
                if (firstDistance != 0 && secondDistance != 0)
                {
                    if (firstDistance < secondDistance)
                    {
                        Rot = 1;
                    }
                    else
                    {
                        Rot = -1;
                    }
                }
                else
                {
                    if (firstDistance == 0)
                    {
                        Rot = -1;
                    }
                    if (secondDistance == 0)
                    {
                        Rot = 1;
                    }
                }
            }

            // Applied on every step while contact lasts, scaled by the step length.
            this.rbody.AddTorque(0.1f * Vector3.up * Rot * Time.fixedDeltaTime, ForceMode.VelocityChange);
            HasCollision = true;
        }
        else
        {
            HasCollision = false;
        }
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // Shake is only for the owning player and only for terrain hits.
        if(!baseNetworkPlayer.isMe)
        {
            return;
        }

        if(collision.gameObject.layer != Layers.TerrainLayer)
        {
            return;
        }

        baseNetworkPlayer.ShakeEffect();
    }

    /// <summary>
    /// Returns 0 inside the map radius, or when the travel direction (backward when the speed ratio
    /// is not positive) is 90 degrees or more from the outward vector. Otherwise it returns 1 when
    /// the outward vector lies to the ship's left and -1 when it lies to the right.
    /// </summary>
    protected int EndOfMap()
    {
        Vector3 centermap = transform.position - SingletonObject<CameraControl>.Instance.centerPoint.position;
        if (centermap.magnitude > SingletonObject<RespawnManager>.Instance.mapRadius)
        {
            Vector3 centermapFlat = new Vector3(centermap.x, 0, centermap.z);
            float angle = currentSpeedRatio > 0 ? Vector3.Angle(transform.forward, centermapFlat) : Vector3.Angle(-transform.forward, centermapFlat);
            if (angle < 90)
            {
                if (Vector3.Dot(transform.right, centermapFlat.normalized) < 0)
                {
                    angle = -angle;
                }
                return angle > 0 ? -1 : 1;
            }
        }
        return 0;
    }

    protected override void LocalBehavior()
    {
        base.LocalBehavior();

        float targetSpeedRatio = 0f;
        float targetTurnSpeedRatio = 0f;
        if (!dying)
        {
            targetSpeedRatio = SingletonObject<InputController>.Instance.MoveValue.y;
            targetTurnSpeedRatio = SingletonObject<InputController>.Instance.MoveValue.x;
        }

        int endofmap = EndOfMap();
        if (endofmap != 0)
        {
            // Outside the map, the input turn is overridden with plus or minus 10. The clamp below
            // limits that to a full turn, and the rate of change stays accelerationTurn.
            targetTurnSpeedRatio = endofmap * 10;
        }

		// When the current and target ratios differ in sign, with zero counting as its own sign,
		// the two accelerations are summed. With the defaults and a 0.02 s step, starting from
		// rest, reversing or easing to zero moves the ratio 0.003 per step, against 0.001 when
		// speeding up forward and 0.002 when speeding up backward.
		currentSpeedRatio = Mathf.Clamp(Mathf.MoveTowards(currentSpeedRatio, targetSpeedRatio, Time.fixedDeltaTime * (Math.Sign(currentSpeedRatio) != Math.Sign(targetSpeedRatio) ? accelerationForward + accelerationBackward : (targetSpeedRatio > 0 ? accelerationForward : accelerationBackward))), -1, 1);
		currentTurnSpeedRatio = Mathf.Clamp(Mathf.MoveTowards(currentTurnSpeedRatio, targetTurnSpeedRatio, Time.fixedDeltaTime * accelerationTurn), -1, 1);
		Move(currentSpeed, currentTurn);

        // The HUD shows raw input for speed but the smoothed turn ratio, and the speedometer gets
        // the measured signed speed.
        visualMoveVector.Draw(SingletonObject<InputController>.Instance.MoveValue.y, currentTurnSpeedRatio);
        SingletonObject<Speedometer>.Instance.Draw(SingletonObject<InputController>.Instance.MoveValue.y, realSpeed * (realSpeedForward ? 1f : -1f), maxSpeedForward, maxSpeedBackward);
    }

    protected void Move(float speed, float turn)
    {
        // Torque grows with both speed and turn, so a stationary ship does not rotate. Speed 25
        // and turn 5 give 25 / 50 / 2 * 5 = 1.25, applied as 0.001875 of angular velocity change.
        var rot = speed / topSpeed / 2 * turn;
        rbody.AddTorque(Vector3.up * (rot * 0.0015f), ForceMode.VelocityChange);
        // Turning trims forward force by up to 20% at a full turn ratio, and the same rot pushes
        // the ship sideways, opposite to the turn.
        speed *= (1f - Mathf.Abs(currentTurnSpeedRatio) * 0.2f);
        
        var v = transform.forward * speed;
        
        v -= transform.right * rot * 4;
        rbody.AddForce(v);

        // Terrain avoidance runs only on the client that controls the ship: the local player, or
        // the master client for bots.
        if (baseNetworkPlayer != null && SingletonObject<NetworkManager>.Instance != null &&
            (baseNetworkPlayer == SingletonObject<NetworkManager>.Instance.LocalPlayer ||
            (baseNetworkPlayer.isBot() && PhotonNetwork.isMasterClient)))
        {
            CheckTerrainCollision();
        }

        //resync
        Vector3 tempEulerAngle = transform.eulerAngles;
        // Tilt beyond 0.5 degrees is removed, and drift more than 1 unit off y = 0 snaps back,
        // keeping the ship level on that plane.
        if (Mathf.Abs(tempEulerAngle.x) > 0.5 || Mathf.Abs(tempEulerAngle.z) > 0.5)
        {
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        }
        if ( Mathf.Abs(transform.position.y)>1 )
        {
            transform.position = new Vector3(transform.position.x,0f,transform.position.z);
        }
    }

    public override void ResetControl()
    {
        // Only the local player's input, move indicator and engine sound are reset.
        if(baseNetworkPlayer == SingletonObject<NetworkManager>.Instance.LocalPlayer)
        {
            SingletonObject<InputController>.Instance.Reset();
            visualMoveVector.Draw(0, 0);
            SingletonObject<SoundManager>.Instance.StopEngine();
        }
    }

    public override void Reset()
    {
        // Clears both the local ratios and the received network values and stops the rigidbody, so
        // neither path keeps pushing the ship after a reset.
        currentSpeedRatio = 0;
        currentTurnSpeedRatio = 0;

        networkSpeed = 0;
        networkTurn = 0;
        
        rbody.velocity = Vector3.zero;
        rbody.angularVelocity = Vector3.zero;

        if (baseNetworkPlayer == SingletonObject<NetworkManager>.Instance.LocalPlayer)
        {
            SingletonObject<InputController>.Instance.Reset();
            visualMoveVector.Draw(0, 0);
			playerRealSpeed = 0;
        }
    }

    public override void Die()
    {
        Debug.Log("Die()");

        // dying makes LocalBehavior read zero input and stops Aiming, so the ship slows under the
        // normal acceleration rules.
        dying = true;
        if (model != null)
        {
            model.GetComponentInChildren<MoveAnimation>().deathState = true;
        }

        if (baseNetworkPlayer.isMe)
        {
            equipmentController.OnDeath();
        }

        if (hullCollider)
        {
            hullCollider.enabled = false;
        }

        if(!IsBot())
        {
            ResetControl();
        }
        StartCoroutine(PlayDeathAnimation());
        if (baseNetworkPlayer.isMe)
        {
            // Bubbles play only on the owning client, while explosions play on every client.
            StartCoroutine(PlayDeathBubbles());
        }
    }

    protected IEnumerator PlayDeathAnimation()
    {
        // Explosions fire at sections 1, 3 and 2, at 2, 3.5 and 5.5 seconds after death. Without a
        // camo applier, no explosions play.
        ShipCamoApplier camo = currentShip.GetComponent<ShipCamoApplier>();
        if (camo)
        {
            ShipCamoApplier.DamagePoint[] points = camo.GetFirePoints();

            yield return new WaitForSeconds(2);
            SpawnExplosion(1, points);
            yield return new WaitForSeconds(1.5f);
            SpawnExplosion(3, points);
            yield return new WaitForSeconds(2);
            SpawnExplosion(2, points);
        }
    }

    protected IEnumerator PlayDeathBubbles()
    {
        ShipEffect efPack = currentShip.shipEffect;
        // The Size characteristic sets the bubble layout scale below.
        int length = currentShip.GetBaseValueCharacteristics(CharacteristicsEnum.Size);

        yield return new WaitForSeconds(efPack.firstSpawnDelay);

        if (efPack.deathBubblesPoints && efPack.deathBubbles)
        {
            // Bubble points are scaled by ship size relative to the default: a size of 120 against
            // a default of 60 doubles the layout.
            float aspect = length / (float)efPack.defaultBubblesPointsSize;
            GameObject bubblePoints = Instantiate(efPack.deathBubblesPoints, currentShip.transform, false);
            bubblePoints.transform.localScale *= aspect;
            List<GameObject> effectList = new List<GameObject>();
            // GetComponentsInChildren includes the root transform itself, so one bubble also
            // spawns at the root point.
            foreach (Transform childPoints in bubblePoints.transform.GetComponentsInChildren<Transform>())
            {
                effectList.Add(QuickPool.PoolsManager.Spawn(efPack.deathBubbles, childPoints.transform.position, Quaternion.identity, null));
                yield return new WaitForSeconds(efPack.betweenSpawnDelay);
            }
            yield return new WaitForSeconds(efPack.afterSpawnDelay);
            // Effects are despawned in reverse spawn order, the last bubble first.
            effectList.Reverse();
            foreach (GameObject effects in effectList)
            {
                QuickPool.PoolsManager.Despawn(effects);
                yield return new WaitForSeconds(efPack.betweenDestroyDelay);
            }
            effectList.Clear();
        }
    }

	void SpawnExplosion(int shipSection, ShipCamoApplier.DamagePoint[] points)
	{
        // Picks a random damage point in the section. A section with no points, or a point without
        // a transform, spawns nothing.
        ShipCamoApplier.DamagePoint[] filteredPoints = points.Where(x => x.section == shipSection).ToArray();
        if (filteredPoints.Length == 0)
        {
            return;
        }

        Transform pos = filteredPoints[UnityEngine.Random.Range(0, filteredPoints.Length)].pos;
        if (pos == null)
        {
            return;
        }

        ShipEffect efPack = currentShip.shipEffect;
        var explosionEffect = efPack.deathExplosionVisual[UnityEngine.Random.Range(0, efPack.deathExplosionVisual.Length)];
        QuickPool.PoolsManager.Spawn(explosionEffect, pos.position, Quaternion.identity, null);

        AudioClip expSound = efPack.deathExplosionSound[UnityEngine.Random.Range(0, efPack.deathExplosionSound.Length)];
        QuickPool.PoolsManager.PlaySound(expSound, pos.position, pos, -1);
	}

    public void Leave()
    {
        // Clearing active halts Update and FixedUpdate. The model is detached from this object
        // rather than destroyed.
        active = false;

        Reset();

        if (model != null)
        {
            model.transform.parent = null;
            model = null;
        }

        realSpeed = 0;
    }
	
	protected override void NetworkBehavior()
	{
		if (Direction != Vector3.zero) equipmentController.SetDirection(Direction);

        // More than 100 units away from the received position, an update is forced and Move is
        // skipped for this step.
        if (Vector3.Distance(transform.position,networkPosition) > 100) //resync
        {
            ForceNetworkUpdate();
            Debug.Log("Resync position on " + gameObject.name);
            return;
        }
        else
        {
            bool lerpToNetworkState = false;
            Quaternion quat = Quaternion.AngleAxis(networkRotation, Vector3.up);
            float dt = (float)(PhotonNetwork.time - lastSendTime);
            // Extrapolates the received position along the received heading at the received speed
            // for the time since it was sent: speed 10 over 0.2 s puts the prediction 2 units
            // ahead.
            Vector3 predictedPosition = networkPosition + (quat * (Vector3.forward * (networkSpeed * dt)));

            if (lerpToNetworkState)
            {
                if (lastReceiveTime > (PhotonNetwork.time - 0.3) && lastSendTime > lastReceiveTime - 0.3)
                {
                    if (Vector3.Distance(transform.position, networkPosition) > 0.5)
                    {
                        transform.position = Vector3.Lerp(transform.position, networkPosition, Time.fixedDeltaTime * (Mathf.Abs(networkSpeed) * 0.05f + 0.05f));
                    }
                    if (Mathf.Abs(transform.rotation.eulerAngles.y - networkRotation) > 1)
                    {
                        float _y = Mathf.Lerp(transform.rotation.eulerAngles.y, networkRotation, Time.fixedDeltaTime * (Mathf.Abs(networkSpeed) * 0.05f + 0.05f));
                        transform.rotation = Quaternion.Euler(0, _y, 0);
                    }
                }
            }
            else
            {
                // Pulls toward the prediction with a force twice the gap, capped at topSpeed: a
                // 10-unit gap gives 20, and a 40-unit gap gives 50.
                float dDist = Vector3.Distance(transform.position, predictedPosition);
                if (dDist > 0.5)
                {
                    rbody.AddForce((predictedPosition - transform.position).normalized * Mathf.Min(dDist * 2f, topSpeed));
                }
            }
            float ncurrRot = transform.rotation.eulerAngles.y;
            // Heading snaps to the received rotation once it is more than 5 degrees off.
            // DeltaAngle treats 359 and 1 as 2 degrees apart.
            if (Mathf.Abs(Mathf.DeltaAngle(ncurrRot, networkRotation)) > 5)
            {
                transform.rotation = Quaternion.Euler(0, networkRotation, 0);
            }
        }

        Move(networkSpeed, networkTurn);
	}

    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        base.OnPhotonSerializeView(stream, info);

        if (stream.isWriting)
        {
            // The write and read order must match: turn as a float, then speed times 100 as a
            // short. The cast truncates, so 12.345 arrives as 12.34, and speeds must stay within
            // about 327 to fit.
            stream.SendNext(currentTurn);
            stream.SendNext((short)(currentSpeed * 100));
        }
        else
        {
            networkTurn = (float)stream.ReceiveNext();
            networkSpeed = (short)stream.ReceiveNext() / 100f;
        }
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Acts only when the disconnected player owns this non-bot ship: it kills the ship if
        // alive, tags the model and then leaves.
        if (!baseNetworkPlayer.isBot() && SingletonObject<NetworkManager>.Instance.GetPlayerFromPhoton(player) == baseNetworkPlayer)
        {
            if (baseNetworkPlayer.isLife)
            {
                Die();
            }

            if (model != null)
            {
                // The marker is attached before Leave detaches the model, so the model keeps the
                // player's nickname and device id.
                DestroyOnPlayerReconnect reconnectMarker = model.AddComponent<DestroyOnPlayerReconnect>();
                reconnectMarker.playerNickname = player.NickName;
				reconnectMarker.playerDeviceID = player.GetPropertyDef("player.id", string.Empty) as string;
            }

            Leave();
        }
    }
}
