/*
 * Keeps the player in a looping animation until the unit touches ground, then fires onGrounded.
 * Hits are forwarded as onHit with the damage data stored in FSM variables.
 */
using HutongGames.PlayMaker;
using Spine;
using UnityEngine;

namespace Solvorio.Gameplay{
	[ActionCategory("Solvorio")]
	public class PlayerPostAirAttack: CharacterFsmStateAction{
		public FsmEvent onGrounded;
		public FsmEvent onHit;

		public string anim;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;

		public override void OnEnter(){
			base.OnEnter ();
			health.onHitE += OnHit;
			// Ground contact is checked on entry as well as each update, so a unit already on the
			// ground leaves in the same frame the state starts.
			SetMovement();
			animation.SetAnimation (anim, true);
		}

		public override void OnExit(){
			base.OnEnter ();
			health.onHitE -= OnHit;
		}

		private void OnHit (DamageInfo dmg, Vector3 damagePosition){
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			Fsm.Event (onHit);
		}

		public override void OnUpdate(){
			SetMovement();	
		}

		protected void SetMovement(){
			if (movement.IsGrounded) {
				Fsm.Event (onGrounded);
				return;
			}
		}
	}
}
