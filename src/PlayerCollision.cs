using UnityEngine;

/// <summary>
/// A collider of a ship: the hull, or a critical block (magazine, engine) that armour-piercing
/// shells seek and that takes the critical multiplier.
/// </summary>
public class PlayerCollision : MonoBehaviour
{
    public BaseNetworkPlayer networkPlayer;
    public bool criticalBlock;

    public void Hit(BaseBullet bullet)
    {
        bullet.Hitted = true;
        networkPlayer.TakeDamage(bullet.Damage * bullet.BaseDamageMult, bullet.Owner);
    }

    /// <summary>BaseBullet calls this for any copy of an AP shell, so only an Activated one deals damage; own blocks are skipped.</summary>
    public void CriticalBlockHitted(PlayerCollision block, BaseBullet bullet)
    {
        if (!bullet.Activated || block.networkPlayer == bullet.Owner)
        {
            return;
        }
        bullet.Hitted = true;
        block.networkPlayer.TakeDamage(bullet.Damage * bullet.CritDamageMult, bullet.Owner);
    }
}
