/*
 * Main battery gun that fires like any ballistic weapon but can put its shells into AP mode, in
 * which InitBullet passes the two stored damage multipliers to each shell.
 */
using UnityEngine;
using Dordario;

public class MainCannon : BallisticWeapon
{
	private bool APModeEanbled = false;
	private float baseDamageMult;
	private float critDamageMult;

	public MainCannon() : base()
	{
	}

	public override bool UseBarrage
	{
		get
		{
			return false;
		}
	}
	public override bool IsRequireMainMode
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Affects only shells started afterwards; multipliers set with active false are stored but not
	/// passed on.
	/// </summary>
	public void SetAPMode(bool active, float baseDamageMult, float critDamageMult)
	{
		this.APModeEanbled = active;
		this.baseDamageMult = baseDamageMult;
		this.critDamageMult = critDamageMult;
	}

	protected override void InitBullet(GameObject bullet, BaseNetworkPlayer owner, float angle)
	{
		if (APModeEanbled)
		{
			bullet.GetComponent<CannonBullet>().Init(owner, this, speed, CachedCharacteristics[CharacteristicsEnum.ShellDamage], angle, 10f, baseDamageMult, critDamageMult, 0, 0);
		}
		else
		{
			bullet.GetComponent<CannonBullet>().Init(owner, this, speed, CachedCharacteristics[CharacteristicsEnum.ShellDamage], angle, 10f);
		}

	}


}
