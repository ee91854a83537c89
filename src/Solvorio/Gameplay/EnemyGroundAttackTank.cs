/*
 * Tank ground attack. It clears the movement direction, then starts the ground attack at the index
 * from DetermineIndex, with OnAttackComplete as the callback. Leaving the state cancels the attack
 * animation.
 */
using UnityEngine;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {

	[ActionCategory("Solvorio")]

	public class EnemyGroundAttackTank : EnemyGroundAttack {

		public EnemyGroundAttackTank() {}



		public override void OnEnter()

		{

			movement.SetDirection(Direction.NONE);



			DetermineIndex();



			unit.attack.PerformAttack(attackInfoHolder.groundAttacks[DetermineIndex()], OnAttackComplete);

		}

		public override void OnExit()

		{

			unit.attack.CancelAnimation();

		}

	}

}
