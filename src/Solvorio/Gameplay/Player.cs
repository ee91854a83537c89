using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// The hero: the one unit every enemy looks for. It keeps the special attack's charge, and
	/// tells when one of its attacks has landed on an enemy.
	/// </summary>
	public class Player : MonoBehaviour
	{
		public static Player Instance { get; private set; }

		public delegate void HitDelegate();
		/// <summary>
		/// Raised when the player's attack hits an enemy.
		/// </summary>
		public event HitDelegate onHitE;

		/// <summary>
		/// The special attack levels open to the player: the "special" upgrade bought.
		/// </summary>
		public int specialLevel;

		/// <summary>
		/// Seconds the attack button is held for each charge level.
		/// </summary>
		[SerializeField]
		private float chargeTime = 1f;

		/// <summary>
		/// The charge level reached while the attack button is held; -1 when not charging.
		/// </summary>
		public int chargeLevel { get; private set; }

		/// <summary>
		/// True while a power-up pickup lasts.
		/// </summary>
		public BoolReactiveProperty isPoweredUp = new BoolReactiveProperty();

		/// <summary>
		/// The last checkpoint reached; Vector3.zero until one is.
		/// </summary>
		public Vector3 spawnPosition { get; private set; }

		private float poweredUpUntil;

		private void Awake()
		{
			Instance = this;
			chargeLevel = -1;
			IUpgrade special = UpgradeController.GetUpgradeData("special");
			if (special != null)
			{
				specialLevel = special.curLevelIndex;
			}
			// Health levels are the maximum health, power levels multiply the attacks' damage; 0 when none is bought.
			IUpgrade health = UpgradeController.GetUpgradeData("health");
			if (health != null && health.curLevel > 0)
			{
				Health unitHealth = GetComponentInChildren<Health>();
				unitHealth.health.Value = unitHealth.maxHealth = (int)health.curLevel;
			}
			IUpgrade power = UpgradeController.GetUpgradeData("power");
			if (power != null && power.curLevel > 0)
			{
				foreach (AttackInfo attack in GetComponentsInChildren<AttackInfo>(true))
				{
					attack.damageInfo = Instantiate(attack.damageInfo);
					attack.damageInfo.damage = Mathf.RoundToInt(attack.damageInfo.damage * power.curLevel);
				}
			}
		}

		/// <summary>
		/// Arms the hero with the loadout bought in the briefing: each weapon, with its ammo, on a
		/// copy of his own weapon, after it.
		/// </summary>
		private void Start()
		{
			AttackInfoHolder attacks = GetComponent<AttackInfoHolder>();
			List<LoadoutItem> loadout = UIContext.Get<List<LoadoutItem>>("weaponItems");
			if (loadout == null)
			{
				return;
			}
			List<WeaponHolder> weapons = new List<WeaponHolder>(attacks.weapon);
			foreach (LoadoutItem item in loadout)
			{
				WeaponHolder weapon = Instantiate(attacks.weapon[0], attacks.weapon[0].transform.parent, false);
				weapon.isInfinite = false;
				weapon.InitWeapon(item.weapon, item.ammo);
				weapons.Add(weapon);
			}
			attacks.weapon = weapons.ToArray();
		}

		private void OnEnable()
		{
			BasePickable.powerUpE += PowerUp;
			BasePickable.checkpointItemE += SetSpawnPosition;
			GameplayEventsManager.OnReviveE += Revive;
		}

		private void OnDisable()
		{
			BasePickable.powerUpE -= PowerUp;
			BasePickable.checkpointItemE -= SetSpawnPosition;
			GameplayEventsManager.OnReviveE -= Revive;
		}

		private void Update()
		{
			if (isPoweredUp.Value && Time.time >= poweredUpUntil)
			{
				isPoweredUp.Value = false;
			}
		}

		private void PowerUp(float duration)
		{
			poweredUpUntil = Time.time + duration;
			isPoweredUp.Value = true;
		}

		private void SetSpawnPosition(Vector3 position)
		{
			spawnPosition = position;
		}

		/// <summary>
		/// Back to full health, at the last checkpoint when one was reached, else where he fell.
		/// </summary>
		private void Revive()
		{
			Health health = GetComponentInChildren<Health>();
			health.Heal(health.maxHealth);
			if (spawnPosition != Vector3.zero)
			{
				transform.position = spawnPosition;
			}
		}

		public bool IsMaxHealth()
		{
			Health health = GetComponentInChildren<Health>();
			return health.health.Value >= health.maxHealth;
		}

		public void AttackLanded()
		{
			if (onHitE != null)
			{
				onHitE();
			}
		}

		public void ResetCharge()
		{
			chargeLevel = -1;
		}

		public void StopCharge()
		{
			chargeLevel = -1;
		}

		/// <summary>
		/// 0 while not yet charged, then one level per chargeTime held, up to specialLevel.
		/// </summary>
		public int GetSpecialChargeLevel(float heldSeconds)
		{
			return Mathf.Min(specialLevel, Mathf.FloorToInt(heldSeconds / chargeTime));
		}

		public void FinishCharge(int level)
		{
			chargeLevel = level;
		}
	}
}
