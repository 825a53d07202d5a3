/*
 * Launches torpedoes in a flat fan. Shoot passes the fixed 5° spread in the angle slot with no
 * dispersion, and Launch spawns one pooled torpedo per barrel at evenly spaced yaw offsets. Each
 * torpedo gets ShellSpeed, ShellDamage and a lifetime that lets it travel the firing range.
 */
using UnityEngine;
using System;
using HedgehogTeam.EasyTouch;
using Gameplay.Gui;
using System.Linq;

public class Torpedo : Weapon
{
	public GameObject bulletPrefab;
	public WeaponEffect effectsPrefab;

	public const float spreadAngle = 5f;

	public Torpedo() : base()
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

	public override bool IsRequireSelection
	{
		get
		{
			return true;
		}
	}

	public override void Shoot(BaseNetworkPlayer owner)
	{
		base.Shoot(owner);
		ownerEquipmentController.NetworkLaunch(this, this.transform.rotation, spreadAngle, 0);
	}

	public override void Launch(Quaternion startRotation, float spreadMax, float maxDispersion, BaseNetworkPlayer owner)
	{
		// Spreads the fan evenly across the barrels. Example: 5° over 3 barrels gives offsets of
		// -2.5, 0 and +2.5; a single barrel fires straight along the aim.
		float stepSize = spreadMax / (barrels - 1);
		// With one barrel the step is an infinite division by zero, but it is only added after the
		// single shot.
		float curOffset = barrels > 1 ? -spreadMax / 2f : 0f;

		for (int i = 0; i < barrels; i++)
		{
			Vector3 firepoint = (this.firepoints.Count > i ? this.firepoints[i].position : transform.position);


			Quaternion rotation = Quaternion.Euler(startRotation.eulerAngles.x,
				startRotation.eulerAngles.y + curOffset, startRotation.eulerAngles.z);

			curOffset += stepSize;

			GameObject bullet = QuickPool.PoolsManager.Spawn(bulletPrefab, firepoint, rotation, null);

			// Lifetime is range over speed, so the torpedo runs out at FiringRange; for example,
			// 1000 / 50 gives 20.
			var liveTime = CachedCharacteristics[CharacteristicsEnum.FiringRange] / CachedCharacteristics[CharacteristicsEnum.ShellSpeed];


			bullet.GetComponent<TorpedoBullet>().Init(owner, this, CachedCharacteristics[CharacteristicsEnum.ShellSpeed], CachedCharacteristics[CharacteristicsEnum.ShellDamage], 0, liveTime);

			if (effectsPrefab != null)
			{
				if (effectsPrefab.shotParticles.Length > 0)
				{
					// Muzzle effects use the torpedo's own fanned rotation and are not parented.
					QuickPool.PoolsManager.Spawn(effectsPrefab.shotParticles[UnityEngine.Random.Range(0, effectsPrefab.shotParticles.Length)], firepoint,
						rotation, null);
				}

				if (effectsPrefab.shotSounds.Length > 0)
				{
					QuickPool.PoolsManager.PlaySound(effectsPrefab.shotSounds[UnityEngine.Random.Range(0, effectsPrefab.shotSounds.Length)], transform.position, transform, -1);
				}
			}
		}

	}

    public override CharacteristicsInfo[] GetCharacteristicsForShop()
    {
        // Launch applies no random spread, so the shop hides both dispersion entries.
        var info = base.GetCharacteristicsForShop();

        var infoRes =
        info.Where(x => x.type != CharacteristicsEnum.DispersionCoef
                 && x.type != CharacteristicsEnum.Dispersion);

        return infoRes.ToArray();
    }


}
