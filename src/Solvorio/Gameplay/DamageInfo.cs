using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// What a hit does: its damage, kind, knock-back force and sound. character is the animation of
	/// the unit that dealt it, so the hit side can tell which way the attacker faced.
	/// </summary>
	public class DamageInfo : ScriptableObject
	{
		public int damage;
		public DamageType damageType;
		/// <summary>
		/// Zero means the hit does not blow the target away.
		/// </summary>
		public Vector3 blownForce;
		/// <summary>
		/// Empty means the default "hit" sound.
		/// </summary>
		public string damageSound = "";
		/// <summary>
		/// How far and for how long a hit that does not blow the target away pushes it back.
		/// </summary>
		public float staggerPushback;
		public float staggerTime;
		public CharacterAnimation character;
		/// <summary>
		/// The unit that dealt it; null for a hit that no unit dealt.
		/// </summary>
		public Transform transform;
	}
}
