/*
 * Tank pre-attack wind-up. It sets the action timer from the pre-attack delay and loops the
 * animation, with an empty OnExit replacing the base one.
 */
using UnityEngine;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {



	[ActionCategory("Solvorio")]

	public class EnemyPreAttackTank : EnemyPreAttack {

		public EnemyPreAttackTank() {}



		public override void OnEnter()

		{

			actionTime.Value = attackData.GetPreAttackDelay();



			animation.SetAnimation(anim, true);

		}

		public override void OnExit()

		{

		}

	}
}
