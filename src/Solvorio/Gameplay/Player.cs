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

		private void Awake()
		{
			Instance = this;
			chargeLevel = -1;
			IUpgrade special = UpgradeController.GetUpgradeData("special");
			if (special != null)
			{
				specialLevel = special.curLevelIndex;
			}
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
