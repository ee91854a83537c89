using UniRx;
using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// A unit's health, on the child that carries its health collider (tagged PlayerHealth or
	/// EnemyHealth). A hit only tells: onHitE gives the hit's DamageInfo and where it came from, and
	/// the unit's state decides whether to call Damage.
	/// </summary>
	public class Health : MonoBehaviour
	{
		public IntReactiveProperty health = new IntReactiveProperty();
		public int maxHealth = 100;
		public bool isGrabbed;
		/// <summary>
		/// The instance id of the grabber's transform while grabbed.
		/// </summary>
		public int grabberInt;

		public delegate void HitDelegate(DamageInfo dmg, Vector3 damagePosition);
		public event HitDelegate onHitE;

		public delegate void DeadDelegate();
		public event DeadDelegate onDeadE;

		private void Awake()
		{
			health.Value = maxHealth;
		}

		public bool IsDead
		{
			get { return health.Value <= 0; }
		}

		/// <summary>
		/// Health does not go below 0; onDeadE is raised when it reaches 0.
		/// </summary>
		public void Damage(int damage)
		{
			bool wasAlive = !IsDead;
			health.Value = Mathf.Max(0, health.Value - damage);
			if (wasAlive && IsDead && onDeadE != null)
			{
				onDeadE();
			}
		}

		public void Heal(int amount)
		{
			health.Value = Mathf.Min(maxHealth, health.Value + amount);
		}

		/// <summary>
		/// Switches the health collider: while it is off nothing can hit the unit.
		/// </summary>
		public void SetActiveCollider(bool isActive)
		{
			GetComponent<Collider>().enabled = isActive;
		}

		public void SetHealthCollider(bool isActive)
		{
			SetActiveCollider(isActive);
		}

		private void OnTriggerEnter(Collider other)
		{
			switch (gameObject.GetCollisionType(other))
			{
				case CollisionType.Damage:
				case CollisionType.Global:
					Hit(other);
					break;
				case CollisionType.InstantKill:
					Damage(health.Value);
					break;
			}
		}

		/// <summary>
		/// The damage comes from the attack hitbox or the bullet that touched the collider.
		/// </summary>
		private void Hit(Collider other)
		{
			AttackInfo attack = other.GetComponent<AttackInfo>();
			Bullet bullet = other.GetComponent<Bullet>();
			DamageInfo dmg = attack != null ? attack.damageInfo : bullet != null ? bullet.damageInfo : null;
			if (dmg == null)
			{
				return;
			}

			if (onHitE != null)
			{
				onHitE(dmg, other.transform.position);
			}

			if (other.CompareTag(TagNames.PlayerAttack) && Player.Instance != null)
			{
				Player.Instance.AttackLanded();
			}
		}
	}
}
