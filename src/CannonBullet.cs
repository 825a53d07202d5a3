using UnityEngine;

/// <summary>
/// Shell: leaves the gun raised by the elevation angle and falls under BallisticWeapon.G. Only the
/// shooter's own copy is Activated, so a hit is counted once across clients.
/// </summary>
public class CannonBullet : BaseBullet
{
    protected Vector3 velocity;

    public override void Init(BaseNetworkPlayer owner, Equipment weapon, float speed, float damage, float angle, float liveTime, float baseDamageMult, float critDamageMult, float flameChance, float submersionChance)
    {
        base.Init(owner, weapon, speed, damage, angle, liveTime, baseDamageMult, critDamageMult, flameChance, submersionChance);
        stop = false;
        Activated = owner.photonView.isMine;
        transform.rotation = Quaternion.AngleAxis(-angle, transform.right) * transform.rotation;
        velocity = transform.forward * speed;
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
            velocity += Vector3.down * BallisticWeapon.G * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(velocity, Vector3.up);
        }
        leftLiveTime -= Time.deltaTime;
        if (leftLiveTime <= 0f)
        {
            init = false;
            QuickPool.PoolsManager.Despawn(gameObject);
        }
    }
}
