/*
 * Fires artillery-style shells. Shoot turns the distance and height gap to the target into a
 * launch elevation and a spread angle, and passes them with the current rotation to the equipment
 * controller's NetworkLaunch. Launch spawns one pooled shell per barrel, scatters yaw and
 * elevation with a generator seeded from its arguments, and starts each shell through InitBullet,
 * which subclasses can replace. Shell speed comes from the ShellSpeed characteristic when it is
 * present, and otherwise stays 350.
 */
using UnityEngine;
using System;
using HedgehogTeam.EasyTouch;
using Gameplay.Gui;
using System.Linq;
using Dordario;

public class BallisticWeapon : Weapon
{
	public GameObject bulletPrefab;
	public WeaponEffect effectsPrefab;

	protected int speed = 350;

	public const float G = 30f;
	public const float DISPERSION_BREAK = 0.25f;
	/// <summary>
	/// Distance at which the in-vision spread hands over to the base spread when DispersionCoef is
	/// above 1.
	/// </summary>
	public const float DISPERSION_BREAK_ABS = 750f;
	public bool debugDraw { get; set; }
	public const float DISPERSION_Y_MULT = 0.16f;
	/// <summary>
	/// Lower bound for the ballistic distance, so very close targets still get a lofted shot.
	/// </summary>
	public const float minShootDistance = 200f;

	public BallisticWeapon() : base()
	{
	}

	public override void Init(int angleDefault, BaseEquipmentController eq, MountPoint mountPoint = null)
	{
		base.Init (angleDefault, eq, mountPoint);

        if (CachedCharacteristics.ContainsKey(CharacteristicsEnum.ShellSpeed))
        {
            speed = (int)CachedCharacteristics[CharacteristicsEnum.ShellSpeed];
        }
	}

	public override void Shoot(BaseNetworkPlayer owner)
	{
		base.Shoot(owner);
		owner.SetShoot();

        if (CachedCharacteristics.ContainsKey(CharacteristicsEnum.ShellSpeed))
        {
            speed = (int)CachedCharacteristics[CharacteristicsEnum.ShellSpeed];
        }

		// Distance is clamped to [200, FiringRange], so a target beyond range is aimed as if it
		// were at maximum range.
		float d = CachedCharacteristics[CharacteristicsEnum.FiringRange];
		d = Mathf.Clamp(Vector3.Distance(TargetPos, this.transform.position), minShootDistance, d);

		// s is positive when the weapon sits above the target. The elevation is gamma minus A,
		// where A is the slope to the target and gamma is half the flat-ground angle for range d.
		// Example: speed 350, d 1000 and s 0 give B = 30000 / 245000 ≈ 0.122, gamma ≈ 7.0° and
		// angle ≈ 7.0°.
		float s = (this.transform.position.y - TargetPos.y);
        double A = System.Math.Asin(s/d) * Mathf.Rad2Deg;

        float B = d * G / (2 * speed * speed);

		double gamma = System.Math.Asin(B) * Mathf.Rad2Deg;

		float angle = (float)(gamma - A);

		float dispersionConst = CachedCharacteristics[CharacteristicsEnum.Dispersion];

		float dispersion;
		float maxDispersion = CachedCharacteristics[CharacteristicsEnum.FiringRange];
		float k = d / maxDispersion;

		float coef = 0f;
        if (CachedCharacteristics.ContainsKey(CharacteristicsEnum.DispersionCoef))
        {
            coef = CachedCharacteristics[CharacteristicsEnum.DispersionCoef];
        }

        // With a coefficient above 1, spread grows from 0 to Dispersion·coef/100 at 750 and then
        // moves towards plain Dispersion at full range; otherwise it grows linearly to Dispersion
        // at full range. Example: Dispersion 20, coef 50 and d 375 give 10 · 0.5 = 5. Lerp clamps
        // its factor to 0..1.
        if (coef > 1)
		{
			float dispersionInVision = CachedCharacteristics[CharacteristicsEnum.Dispersion] * coef / 100f;
			if (d > DISPERSION_BREAK_ABS)
			{
				dispersion = Mathf.Lerp(dispersionInVision, dispersionConst, (d - DISPERSION_BREAK_ABS) / (maxDispersion - DISPERSION_BREAK_ABS));
			}
			else
			{
				dispersion = Mathf.Lerp(0f, dispersionInVision, d / DISPERSION_BREAK_ABS);
			}
        }
		else
		{
			dispersion = Mathf.Lerp(0f, dispersionConst, d / maxDispersion);
		}

		if (debugDraw)
		{
			Debug.Log("Distance: " + d + " Dispersion: " + dispersion);
		}

		// Turns the linear spread at distance d into degrees; for example, 10 at 1000 gives about
		// 0.57°.
		float angleDispersion = Mathf.Atan(dispersion / d) * Mathf.Rad2Deg;

		ownerEquipmentController.NetworkLaunch(this, this.transform.rotation, angle, angleDispersion);
	}

	public override void Launch(Quaternion startRotation, float angle, float maxDispersion, BaseNetworkPlayer owner)
	{
        if (this.transform == null || this.transform.gameObject == null)
            return;
		// The seed comes only from the launch arguments, so the same angle and rotation always
		// produce the same scatter sequence.
		System.Random randomInstance = new System.Random((int)((angle + startRotation.eulerAngles.x + startRotation.eulerAngles.y) * 10f));

		for (int i = 0; i < barrels; i++)
		{
			// A barrel without its own firepoint fires from the weapon's position.
			Vector3 firepoint = this.firepoints != null && firepoints.Count > i ? this.firepoints[i].position : transform.position;

			// Random with gauss distribution see http://rosettacode.org/wiki/Random_numbers
			float dispersion = (float)randomInstance.NextGaussian(0, 0.3);
			// Draws beyond ±0.5 are replaced by a uniform value in [-0.25, 0.25), so the yaw
			// offset stays within half of maxDispersion.
			if (Mathf.Abs(dispersion) > 0.5f)
			{
				dispersion = (float)(randomInstance.NextDouble() - 0.5f) * 0.5f;
			}

			dispersion *= maxDispersion;
			// Elevation scatter is uniform within ±0.08 of maxDispersion and is added to the
			// launch angle.
			float dispersiony = (float)(randomInstance.NextDouble() - 0.5f) * maxDispersion * BallisticWeapon.DISPERSION_Y_MULT;

			Quaternion rotation = Quaternion.Euler(startRotation.eulerAngles.x,
				startRotation.eulerAngles.y + dispersion, startRotation.eulerAngles.z);


			GameObject bullet = QuickPool.PoolsManager.Spawn(bulletPrefab, firepoint, rotation, null);
			InitBullet(bullet, owner, angle + dispersiony);

			if (effectsPrefab != null)
			{
                if (effectsPrefab.shotParticles != null && effectsPrefab.shotParticles.Length > 0)
				{
					Quaternion particlerotation = Quaternion.Euler(-angle + 90f, startRotation.eulerAngles.y, startRotation.eulerAngles.z);
					QuickPool.PoolsManager.Spawn(effectsPrefab.shotParticles[UnityEngine.Random.Range(0, effectsPrefab.shotParticles.Length)], firepoint,
						particlerotation, transform);
				}

                if (effectsPrefab.shotSounds != null && effectsPrefab.shotSounds.Length > 0)
                {
                    QuickPool.PoolsManager.PlaySound(effectsPrefab.shotSounds[UnityEngine.Random.Range(0, effectsPrefab.shotSounds.Length)], transform.position, transform, -1);
                }
			}
		}

    }

    protected virtual void InitBullet(GameObject bullet, BaseNetworkPlayer owner, float angle)
    {
        // Starts the shell with the current speed and ShellDamage; MainCannon overrides this to
        // pass its AP-mode multipliers.
        bullet.GetComponent<CannonBullet>().Init(owner, this, speed, CachedCharacteristics[CharacteristicsEnum.ShellDamage], angle, 10f);
    }

    public override CharacteristicsInfo[] GetCharacteristicsForShop()
    {
        var info = base.GetCharacteristicsForShop();

        // The shop list drops DispersionCoef and ShellSpeed from the base entries.
        var infoRes =
        info.Where(x=>x.type != CharacteristicsEnum.DispersionCoef
                 && x.type != CharacteristicsEnum.ShellSpeed );

        return infoRes.ToArray();
    }
}
