using System.Collections.Generic;
using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// A unit's attack hitboxes, by kind, and its weapons. Hitboxes are off until an attack turns
	/// them on; FlipX mirrors them and the weapon mounts to the unit's facing.
	/// </summary>
	public class AttackInfoHolder : MonoBehaviour
	{
		public AttackInfo[] groundAttacks = new AttackInfo[0];
		public AttackInfo[] airAttacks = new AttackInfo[0];
		public AttackInfo[] specialAttacks = new AttackInfo[0];
		public AttackInfo[] throwAttacks = new AttackInfo[0];
		public AttackInfo[] grabAttacks = new AttackInfo[0];
		public WeaponHolder[] weapon = new WeaponHolder[0];

		private int currentWeapon;
		private bool flipX = true;

		/// <summary>
		/// True is the authored side; false mirrors each hitbox's local x.
		/// </summary>
		public bool FlipX
		{
			get { return flipX; }
			set
			{
				if (flipX == value)
				{
					return;
				}
				flipX = value;
				foreach (AttackInfo attack in AllAttacks())
				{
					Vector3 position = attack.transform.localPosition;
					position.x = -position.x;
					attack.transform.localPosition = position;
				}
				for (int i = 0; i < weapon.Length; i++)
				{
					weapon[i].FlipX();
				}
			}
		}

		public void ActivateAttack(AttackInfo attack)
		{
			Sign(attack);
			attack.gameObject.SetActive(true);
		}

		/// <summary>
		/// The hit, melee or shot, tells whose attack it was, so the hit side knows the attacker's
		/// facing.
		/// </summary>
		private void Sign(AttackInfo attack)
		{
			if (attack.damageInfo != null)
			{
				attack.damageInfo.character = GetComponent<Unit>().characterAnim;
				attack.damageInfo.transform = transform;
			}
		}

		public void DectivateAttack(AttackInfo attack)
		{
			attack.gameObject.SetActive(false);
		}

		public void DeactivateAllAttacks()
		{
			foreach (AttackInfo attack in AllAttacks())
			{
				DectivateAttack(attack);
			}
		}

		private IEnumerable<AttackInfo> AllAttacks()
		{
			foreach (AttackInfo[] attacks in new[] { groundAttacks, airAttacks, specialAttacks, throwAttacks, grabAttacks })
			{
				foreach (AttackInfo attack in attacks)
				{
					yield return attack;
				}
			}
		}

		public void AirAttackDone()
		{
			foreach (AttackInfo attack in airAttacks)
			{
				DectivateAttack(attack);
			}
		}

		/// <summary>
		/// COUNT when there is no weapon to fire: none is held, or it is out of ammo.
		/// </summary>
		public WeaponType GetCurrentWeaponType()
		{
			if (currentWeapon >= weapon.Length)
			{
				return WeaponType.COUNT;
			}
			WeaponHolder holder = weapon[currentWeapon];
			return holder.isInfinite || holder.ammo > 0 ? holder.type : WeaponType.COUNT;
		}

		public string GetCurrentWeaponAnim()
		{
			return weapon[currentWeapon].attack.animationName;
		}

		public void SetWeapon(WeaponType type)
		{
			for (int i = 0; i < weapon.Length; i++)
			{
				if (weapon[i].type == type)
				{
					currentWeapon = i;
					return;
				}
			}
		}

		/// <summary>
		/// Fires the current weapon once and returns how long to wait before the next shot: the
		/// length of the shooting clip. Only the player's shots change the weapon text.
		/// </summary>
		public float ActivateWeapon(float animDuration)
		{
			WeaponHolder holder = weapon[currentWeapon];
			Sign(holder.attack);
			holder.ShootWeapon();
			if (GetComponent<Player>() != null)
			{
				GameplayEventsManager.OnPlayerModifyWeapon(holder.type, holder.ammo);
			}
			return animDuration;
		}

		public void ActivateMultipleWeapon(float animDuration)
		{
			for (int i = 0; i < weapon.Length; i++)
			{
				weapon[i].ShootWeapon();
			}
		}

		/// <summary>
		/// Moves to the next weapon, round the list.
		/// </summary>
		public void SwitchWeapon()
		{
			if (weapon.Length == 0)
			{
				return;
			}
			currentWeapon = (currentWeapon + 1) % weapon.Length;
			GameplayEventsManager.OnPlayerModifyWeapon(weapon[currentWeapon].type, weapon[currentWeapon].ammo);
		}
	}
}
