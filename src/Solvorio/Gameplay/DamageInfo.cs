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
		public CharacterAnimation character;
	}
}
