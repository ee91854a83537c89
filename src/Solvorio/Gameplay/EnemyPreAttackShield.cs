/*
 * Pre-attack wind-up for an enemy that may be shielded. It sets the action timer from the
 * pre-attack delay, subscribes to hits, loops the wind-up animation with '_shield' when shielded,
 * and turns toward the target. The empty OnUpdate replaces the base per-frame behaviour.
 */
using UnityEngine;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {



	[ActionCategory("Solvorio")]

	public class EnemyPreAttackShield : EnemyPreAttack {

		IEnemyShield enemyShield;



		public EnemyPreAttackShield() {}



		public override void Awake()

		{

			base.Awake();

			enemyShield = movement.GetComponent<IEnemyShield>();

		}

		public override void OnEnter()

		{

			if (movement == null || movement.transform == null)

			{

				return;

			}



			if (target == null)

			{



				// Awake is run again when no target is cached yet, before the target is read
				// below.
				Awake();

			}



			actionTime.Value = attackData.GetPreAttackDelay();



			health.onHitE += OnHit;

			animation.SetAnimation(anim.ToString() + GetSuffix(), true);



			// A target to the left, with a negative x offset, faces LEFT. Equal or greater x faces
			// UP.
			SetFacing((target.position - movement.transform.position).x < 0 ? Direction.LEFT : Direction.UP);

		}

		public override void OnUpdate()

		{

		}



		private string GetSuffix() {

			return IsShield() ? "_shield" : string.Empty;

		}



		private bool IsShield() {

			return enemyShield != null && enemyShield.IsShield();

		}

	}

}
