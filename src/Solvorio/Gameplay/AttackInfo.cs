using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// An attack hitbox: a child with a trigger collider, tagged PlayerAttack or EnemyAttack, that
	/// is active only while the attack can hit. startDuration and endDuration are the fractions of
	/// the attack's animation between which it is active.
	/// </summary>
	public class AttackInfo : MonoBehaviour
	{
		public DamageInfo damageInfo;
		public string soundID;
		public string animationName;
		/// <summary>
		/// The bounce given to the attacker when this attack lands in the air.
		/// </summary>
		public Vector3 impactForce;
		[Range(0, 1)]
		public float startDuration;
		[Range(0, 1)]
		public float endDuration = 1;
	}
}
