/*
 * Tank post-attack pause. It sets the action timer from the post-attack delay and loops the
 * animation. Its empty OnExit replaces the base exit behaviour.
 */
using UnityEngine;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {

	[ActionCategory("Solvorio")]

	public class EnemyPostAttackTank : EnemyPostAttack {

		public EnemyPostAttackTank() {}



		public override void OnEnter()

		{

			actionTime.Value = attackData.GetPostAttackDelay();



			animation.SetAnimation(anim, true);

		}

		public override void OnExit()

		{

		}

	}

}
