/*
 * Landing state that plays a one-shot landing animation on Spine track 0 and fires onFinished when
 * the AnimationState reports completion. If the unit is already airborne on entry, it forwards to
 * onNotGrounded without subscribing anything. Otherwise it restores the air-action allowance and
 * cancels any remaining jump. Movement, jump, attack or shoot input can cut the landing short, in
 * that priority order.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Spine;
using Spine.Unity;
using Solvorio.Controller;

namespace Solvorio.Gameplay{
	[ActionCategory("Solvorio")]
	public class PlayerLand : CharacterFsmStateAction
	{
		public AnimationNames anim;

		public FsmEvent onDirection;
		public FsmEvent onJump;
		public FsmEvent onAttack;
		public FsmEvent onShoot;
		public FsmEvent onHit;
		public FsmEvent onNotGrounded;
		public FsmEvent onFinished;
		public FsmBool ableToAirAttack;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;

		private bool isHold;

		private Spine.AnimationState spineAnim{
			get{
				return unit.characterAnim.skeletonAnimation.state;
			}
		}
		public override void Reset()
		{

		}

		public override void OnEnter()
		{
			if (!unit.movement.IsGrounded) {
				Fsm.Event (onNotGrounded);
				return;
			}

			ableToAirAttack.Value = true;
			movement.CancelJump ();
			isHold = PlayerInput.GetKey(InputActions.ATTACK);
			unit.health.onHitE += OnHit;
			// Complete is raised by the AnimationState for any track entry that completes. OnExit
			// removes the handler so it cannot fire after the state is left.
			spineAnim.Complete += OnLandComplete;
			spineAnim.SetAnimation (0, anim.ToString(), false);
			unit.movement.SetDirection (Direction.NONE);
		}

		/// <summary>
		/// These removals also run when OnEnter returned early, and removing a handler that was
		/// never added has no effect.
		/// </summary>
		public override void OnExit()
		{
			unit.health.onHitE -= OnHit;
			spineAnim.Complete -= OnLandComplete;
		}

		private void OnLandComplete(TrackEntry track){
			Fsm.Event (onFinished);
		}

		private void OnHit (DamageInfo dmg, Vector3 damagePosition){
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			Fsm.Event (onHit);
		}

		public override void OnUpdate()
		{
			UpdateKeys();
		}

		private void UpdateKeys(){
			if (PlayerInput.GetMovement() != 0) {
				Fsm.Event (onDirection);
				return;
			}
			if (PlayerInput.GetKeyDown(InputActions.JUMP)) {
				Fsm.Event (onJump);
				return;
			}
			if (PlayerInput.GetKeyDown(InputActions.ATTACK)) {
				Fsm.Event (onAttack);
				return;
			}
			if (PlayerInput.GetKeyDown(InputActions.SHOOT)) {
				Fsm.Event (onShoot);
				return;
			}
			if(!unit.movement.IsGrounded){
				Fsm.Event (onNotGrounded);
				return;
			}
		}
	}
}
