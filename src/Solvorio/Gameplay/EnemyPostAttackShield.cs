/*
 * Post-attack pause for an enemy that may be shielded. OnEnter sets the action timer from the
 * attack data's post-attack delay, subscribes to hits, and loops the post-attack animation, adding
 * '_shield' while the shield is up.
 */
using UnityEngine;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {

	[ActionCategory("Solvorio")]

	public class EnemyPostAttackShield : EnemyPostAttack {



		IEnemyShield enemyShield;



		public EnemyPostAttackShield() {}



		public override void Awake()

		{

			base.Awake();

			enemyShield = movement.GetComponent<IEnemyShield>();

		}

		public override void OnEnter()

		{

			actionTime.Value = attackData.GetPostAttackDelay();



			health.onHitE += OnHit;

			animation.SetAnimation(anim.ToString() + GetSuffix(), true);

		}



		private string GetSuffix() {

			return IsShield() ? "_shield" : string.Empty;

		}



		private bool IsShield() {

			return enemyShield != null && enemyShield.IsShield();

		}

	}

}
