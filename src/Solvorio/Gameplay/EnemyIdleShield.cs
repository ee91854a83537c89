/*
 * Idle state for an enemy that may be shielded. On entry it subscribes OnHit to health hits, loops
 * the idle animation with '_shield' while shielded, and disables movement updates. OnExit reverses
 * both the subscription and the disabled updates.
 */
using UnityEngine;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {

	[ActionCategory("Solvorio")]

	public class EnemyIdleShield : EnemyIdle {



		IEnemyShield enemyShield;



		public EnemyIdleShield() {}



		public override void Awake()

		{

			base.Awake();

			enemyShield = movement.GetComponent<IEnemyShield>();

		}

		public override void OnEnter()

		{

			health.onHitE += OnHit;

			animation.SetAnimation(anim.ToString() + GetSuffix(), true);

			movement.DisableUpdate(true);

		}



		public override void OnExit()

		{

			health.onHitE -= OnHit;

			movement.DisableUpdate(false);

		}



		private string GetSuffix() {

			return IsShield() ? "_shield" : string.Empty;

		}



		private bool IsShield() {

			return enemyShield != null && enemyShield.IsShield();

		}

	}

}
