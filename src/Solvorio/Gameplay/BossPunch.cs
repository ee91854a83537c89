/*
 * Stops the boss, performs specialAttacks[index], and fires onFinished from the callback handed to
 * PerformSpecialAttack.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using MethodBase = System.Reflection.MethodBase;

namespace Solvorio.Gameplay
{
 	[ActionCategory("Boss")]
 	public class BossPunch : CharacterFsmStateAction   {
		public int						index;
		public FsmEvent					onFinished;
		protected AttackInfoHolder		attackInfoHolder => unit.attackInfoHolder;

		public override void OnEnter ()
		{
			movement.SetDirection(Direction.NONE);
			unit.attack.PerformSpecialAttack(attackInfoHolder.specialAttacks[index], OnAttackComplete);
		}

		protected void OnAttackComplete()
		{
			Fsm.Event(onFinished);
		}
 	}
 }
