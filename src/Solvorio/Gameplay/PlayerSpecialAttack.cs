/*
 * Performs the special attack chosen by the charge level stored in the FSM. It fires onFinished
 * when the attack's completion callback runs, or onHit if the player is struck first, in which
 * case the attack animation is cancelled.
 */
using UnityEngine;
using MovementEffects;
using Spine;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
	[ActionCategory("Solvorio")]
	public class PlayerSpecialAttack : CharacterFsmStateAction
	{
		public FsmEvent onFinished;
		public FsmEvent onHit;
		public FsmEvent onCancel;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;

		[UIHint(UIHint.Variable)]
		public FsmInt chargeLevel;

		private AttackInfoHolder attackInfoHolder{
			get{
				return unit.attackInfoHolder;
			}
		}

		public override void OnEnter ()
		{
			movement.SetDirection (Direction.NONE);
			// A missing charge variable or a value of -1 cancels the state before the hit handler
			// is subscribed. Any other value is used directly as an index into specialAttacks, so
			// it must lie within that array.
			int index = DetermineIndex ();
			if (index == -1) {
				Fsm.Event (onCancel);
				return;
			}
			unit.attack.PerformSpecialAttack (attackInfoHolder.specialAttacks[index], OnAttackComplete);
			health.onHitE += OnHit;
		}

		public override void OnExit(){
			health.onHitE -= OnHit;
		}

		protected void OnHit (DamageInfo dmg, Vector3 damagePosition){
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			unit.attack.CancelAnimation ();
			Fsm.Event (onHit);
		}

		private int DetermineIndex(){
			if (chargeLevel == null) {
				return -1;
			}
			if (chargeLevel.Value == -1) {
				return -1;
			}
			return chargeLevel.Value;
		}

		private void OnAttackComplete (){
			Fsm.Event (onFinished);
		}
	}
}
