/*
 * Bundles a character's components so others reach movement, animation, health, attacks and
 * hitboxes through one object; SetAnimationSpeed scales animation and move speed together.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
	public class Unit : MonoBehaviour
	{
		public UnitMovement movement;
		public CharacterAnimation characterAnim;
		public Health health;
		public AttackInfoHolder attackInfoHolder;
		public Attack attack;
		public HitboxContainer hitboxContainer;

		public void SetAnimationSpeed(float timeScale)
		{
			characterAnim.SetAnimationSpeed(timeScale);
			movement.SetAnimationSpeed(timeScale);
		}
	}
}
