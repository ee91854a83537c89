/*
 * Landing state for an enemy that may be shielded. Awake also fetches the GrabbableHitBox from the
 * health object. OnEnter listens for hits and for landing completion, plays the landing animation
 * once, adding '_shield' while shielded, and clears the movement direction.
 */
using Spine;

using UnityEngine;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {

	[ActionCategory("Solvorio")]

	public class EnemyLandShield : EnemyLand {



		IEnemyShield enemyShield;



		public EnemyLandShield() { }



		public override void Awake() {

			base.Awake();

			hitbox = unit.health.GetComponent<GrabbableHitBox>();

			enemyShield = movement.GetComponent<IEnemyShield>();

		}



		public override void OnEnter() {

			health.onHitE += OnHit;

			spineAnim.Complete += OnLandComplete;



			spineAnim.SetAnimation(0, anim + GetSuffix(), false);

			

			movement.SetDirection(Direction.NONE);

		}



		private string GetSuffix() {

			return IsShield() ? "_shield" : string.Empty;

		}



		private bool IsShield() {

			return enemyShield != null && enemyShield.IsShield();

		}



	}

}
