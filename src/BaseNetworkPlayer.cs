/*
 * A battle participant, either a player or a bot. Awake adds it to NetworkManager.Players and
 * OnDestroy removes it, so the list follows live objects. Damage goes out as an RPC to every
 * client, and each client lowers its own copy of the hit points and calls Die at zero. Die records
 * stats and logs the kill, then hands off to OnDie, which subclasses can extend and which passes
 * the death to the avatar. Spawn rebuilds the ship and refills the hit points.
 */
using UnityEngine;

/// <summary>
/// A battle participant: team, ship, hit points and life. Registers itself with NetworkManager;
/// the one whose view is owned here (and is no bot) is the local player.
/// </summary>
public class BaseNetworkPlayer : Photon.MonoBehaviour
{
    public TeamEnum Team;
    public string NickName;
    public float CurrentHp;
    public float MaxHp;
    public bool isLife;
    public bool isMe;
    public bool IsUnderWater;
    public float shakeIntensity = 0.5f;
    public float shakeTime = 0.5f;

    public ShipInventoryItem CurrentShip { get; protected set; }
    public float LastShootTime { get; protected set; }

    protected virtual void Awake()
    {
        var manager = SingletonObject<NetworkManager>.Instance;
        manager.Players.Add(this);
        // Only the owned, non-bot copy becomes LocalPlayer and takes the Photon nickname.
        if (photonView.isMine && !isBot())
        {
            isMe = true;
            NickName = PhotonNetwork.player.NickName;
            manager.LocalPlayer = this;
        }
    }

    protected virtual void OnDestroy()
    {
        SingletonObject<NetworkManager>.Instance.Players.Remove(this);
    }

    public virtual bool isBot()
    {
        return false;
    }

    /// <summary>Builds the ship through the avatar and fills the hit points from its Armor.</summary>
    public virtual void Spawn(InventoryInfoItem shipInfo)
    {
        var avatar = GetComponent<BaseNetworkAvatar>();
        avatar.Reset();
        // The avatar is reset before it spawns the ship, and CurrentShip is read from the spawned
        // object.
        CurrentShip = avatar.Spawn(shipInfo).GetComponent<ShipInventoryItem>();
        OnSpawned();
    }

    protected void OnSpawned()
    {
        MaxHp = CurrentShip.CachedCharacteristics[CharacteristicsEnum.Armor];
        CurrentHp = MaxHp;
        isLife = true;
        IsUnderWater = false;
    }

    public void SetShoot()
    {
        LastShootTime = Time.time;
    }

    public void ShakeEffect()
    {
        CameraShake.Instance.Shake(shakeIntensity, shakeTime);
    }

    /// <summary>Sends the damage to every client; attacker may be null (no killer).</summary>
    public void TakeDamage(float damage, BaseNetworkPlayer attacker)
    {
        if (!isLife)
        {
            return;
        }
        // PhotonTargets.All includes this client, so the damage is applied here through the RPC as
        // well. A null attacker is sent as view id -1.
        photonView.RPC("RpcTakeDamage", PhotonTargets.All, damage, attacker != null ? attacker.photonView.viewID : -1);
    }

    [PunRPC]
    protected void RpcTakeDamage(float damage, int attackerViewId)
    {
        // This check runs again on each receiver, because hits sent before a death can arrive
        // after it.
        if (!isLife)
        {
            return;
        }
        // Hit points are clamped at zero: a player with 30 hp hit for 50 drops to 0 and dies. The
        // killer is looked up from the view id.
        CurrentHp = Mathf.Max(0f, CurrentHp - damage);
        if (CurrentHp <= 0f)
        {
            Die(SingletonObject<NetworkManager>.Instance.GetPlayerByViewId(attackerViewId));
        }
    }

    protected void Die(BaseNetworkPlayer killer)
    {
        isLife = false;
        if (isMe) SingletonObject<PlayerInfo>.Instance.AddPlayerStat(PlayerStatsEnum.PlayerDeaths);
        // A kill is counted only when the local player is the killer.
        if (killer != null && killer.isMe) SingletonObject<PlayerInfo>.Instance.AddPlayerStat(PlayerStatsEnum.PlayerKills);
        LogManager.Instance.Draw(LogMessageTypeEnum.Kill, killer, this);
        OnDie();
    }

    protected virtual void OnDie()
    {
        GetComponent<BaseNetworkAvatar>().Die();
        if (isMe && MissionEvents.instance != null)
        {
            MissionEvents.instance.PlayerDead();
        }
    }
}
