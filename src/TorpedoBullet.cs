/*
 * Moves a pooled torpedo straight along its forward axis each frame at Speed until leftLiveTime
 * runs out, then despawns it to the pool.
 */
using UnityEngine;

/// <summary>Torpedo: runs straight along the water at its speed until its range is used up or it hits.</summary>
public class TorpedoBullet : BaseBullet
{
    public override void Init(BaseNetworkPlayer owner, Equipment weapon, float speed, float damage, float angle, float liveTime, float baseDamageMult, float critDamageMult, float flameChance, float submersionChance)
    {
        base.Init(owner, weapon, speed, damage, angle, liveTime, baseDamageMult, critDamageMult, flameChance, submersionChance);
        stop = false;
        // Only the copy on the owner's client is activated.
        Activated = owner.photonView.isMine;
    }

    protected override void Update()
    {
        if (!init)
        {
            return;
        }
        base.Update();
        if (!stop)
        {
            transform.position += transform.forward * Speed * Time.deltaTime;
        }
        leftLiveTime -= Time.deltaTime;
        if (leftLiveTime <= 0f)
        {
            // Clearing init makes a despawned torpedo skip Update until Init runs again.
            init = false;
            QuickPool.PoolsManager.Despawn(gameObject);
        }
    }
}
