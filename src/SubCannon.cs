/*
 * Secondary gun that turns to its target yaw right before each shot and otherwise shoots like
 * BallisticWeapon.
 */
using UnityEngine;
using Dordario;

public class SubCannon : BallisticWeapon
{
	public SubCannon() : base()
	{
	}

    public override bool UseBarrage
	{
		get
		{
			return true;
		}
	}
    public override bool IsRequireMainMode
	{
		get
		{
			return false;
		}
	}

	public override bool IsRequireRotation()
	{
		return false;
	}

	public override bool IsRequireAngles()
	{
		return true;
	}

    public override bool IsRotated()
    {
        return !rotBlocked;
    }
    
	public override void Shoot(BaseNetworkPlayer owner)
	{
		// Setting the local yaw first makes the rotation that BallisticWeapon.Shoot sends along
		// point at the target.
		this.transform.localRotation = Quaternion.Euler(0, targetAngle, 0);
		base.Shoot(owner);
	}
}
