/*
 * Groups the weapons of one equipment slot: it fires them, picks which one is selected, and
 * exposes per-weapon snapshots for display. Update does nothing until GetStates first runs, so
 * states are built only once something asks for them. Torpedo slots choose the launcher closest to
 * its aiming zone centre and attach the torpedo sight to it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Gameplay.Gui;

public class WeaponEquipmentSlot
{
	/// <summary>
	/// Plain snapshot of one weapon, copied on each Update; the Ability fields stay false or 0 for
	/// other weapons.
	/// </summary>
	public class WeaponState
	{
		public float reloading = 1f;
		public float rotated = 0f;
		public bool blocked = false;
        public float reloadingTime = 0;
		public bool active = false;
		public float activeState = 0;
		public bool isToggle = false;
	}

	public int id;
	public List<Weapon> weapons;
	private EquipmentController owner;
	public Weapon selected;

	public Weapon inventoryItem;
	private bool isActiveShip = false;

	public List<WeaponState> states;

    public float[] GetReloadingStates()
    {
        return weapons.Select(w => w.ReloadingTime).ToArray();
    }

    public float[] LastShootTimes
    {
        get
        {
            return weapons.Select(w => w.LastShootTime).ToArray();
        }
        // Copies by position, so value must not be longer than weapons.
        set
        {
            for (int i = 0; i < value.Length; i++)
            {
                weapons[i].LastShootTime = value[i];
            }
        }
    }

	public WeaponEquipmentSlot(int slotId, EquipmentController owner)
	{
		id = slotId;
		this.owner = owner;
	}

	public List<WeaponState> GetStates()
	{
		if (!isActiveShip)
		{
			isActiveShip = true;
			Update();
		}

		return states;
	}

	public void Update()
	{
		if (isActiveShip && owner != null)
		{
			// Missing weapons are dropped first, so states stays index-aligned with weapons.
			weapons.RemoveAll((w) => w == null);

			states = weapons.ConvertAll(x =>
				new WeaponState()
				{
					reloading = x.ReloadingState,
					rotated = x.GetRotationState(),
					blocked = x.IsBlocked(),
                    reloadingTime = x.ReloadingTime,

					active = (x is Ability && ((Ability)x).active),
					activeState = (x is Ability) ? ((Ability)x).ActiveState : 0,
					isToggle = (x is Ability && ((Ability)x).IsToggle)
				});
		}
	}

	public void Shoot(BaseNetworkPlayer owner, bool useBarrage)
	{
		// Non-bot owners of a selection-based slot fire only the selected launcher and then
		// reselect. All other owners walk the list, firing every ready weapon in barrage mode or
		// only the first ready one otherwise.
		if (inventoryItem.IsRequireSelection && !owner.isBot())
		{

			if (selected != null && selected.TorpedoShootingAvailable)
			{
				selected.Shoot(owner);
				Select();
			}

		}
		else
		{
			foreach (var weapon in weapons)
			{
				if (weapon.ShootingAvailable)
				{
					weapon.Shoot(owner);

					if (!useBarrage)
						break;
				}
			}
		}
	}

	public Weapon Select()
	{
		Weapon newSelected = null;

		// weapons must not be empty, since weapons[0] is read here.
		if (weapons[0].equipmentType == EquipmentTypes.Torpedo)
		{
			// Entering torpedo mode ends an active sniper zoom.
			if (!SingletonObject<CameraControl>.Instance.TorpedoModActive && SingletonObject<SniperZoom>.Instance.ActiveState)
				SingletonObject<SniperZoom>.Instance.StopZoom();

			SingletonObject<CameraControl>.Instance.TorpedoModActive = true;

			List<Weapon> candidates = weapons.Where(w => w.TorpedoShootingAvailable && w.CheckCurrentSide()).ToList();

			float angleCenterOfZone = Mathf.Infinity;
			int index = 0;
			foreach (var weapon in candidates)
			{
				if (weapon.AngleCenterOfZone() < angleCenterOfZone)
				{
					if (weapon.CheckCurrentSide())
					{
						angleCenterOfZone = weapon.AngleCenterOfZone();
						newSelected = weapon;
					}
				}

				index++;
			}

			// A ready current selection is kept if the best candidate's zone centre is less than
			// 10 away, for example 12 against 5, so the choice does not flicker between launchers.
			if (selected != null && newSelected != null && selected != newSelected &&
				Mathf.Abs(newSelected.AngleCenterOfZone() - selected.AngleCenterOfZone()) < 10f
				&& selected.TorpedoShootingAvailable && selected.CheckCurrentSide()
				)
			{
				newSelected = selected;
			}

		}
		else
		{
			newSelected = weapons.FirstOrDefault(x => (x.ShootingAvailable));
			SingletonObject<CameraControl>.Instance.TorpedoModActive = false;

		}

		// Fallbacks run in order: a torpedo launcher that can finish rotating on the current side,
		// then any weapon that can finish rotating with the smallest zone angle, then weapons[0]
		// if nothing was ever selected.
		if (weapons[0].equipmentType == EquipmentTypes.Torpedo && newSelected == null)
		{
			newSelected = weapons.Where(x => x.IsCanBeRotationFinished() && x.CheckCurrentSide()).FirstOrDefault();
		}

		if (newSelected == null)
		{
			newSelected = weapons.Where(w => w.IsCanBeRotationFinished()).OrderBy(w => w.AngleCenterOfZone()).FirstOrDefault();
		}

		if (selected == null && newSelected == null && weapons.Count > 0)
		{
			newSelected = weapons[0];
		}

		if (selected != newSelected && newSelected != null)
		{
			selected = newSelected;
			if (selected != null && selected.equipmentType == EquipmentTypes.Torpedo)
			{
				selected.AttachTorpedoSight(owner.torpedoSight.transform, owner.transform);
			}
		}

		return selected;
	}

	/// <summary>
	/// Only Ability slots report a time, read from the first weapon.
	/// </summary>
	public float GetLastAbilityActiveTime()
	{
		if (inventoryItem.equipmentType == EquipmentTypes.Ability && weapons.Count > 0)
		{
			return ((Ability)weapons[0]).LastActivateTime;
		}

		return 0f;
	}


}
