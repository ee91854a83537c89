/*
 * Airborne state entered on a jump. It plays the jump sound, starts the jump and listens for hits.
 * Each frame it counts down a lock-out timer that gates both mid-air input and the falling and
 * landing checks. The shared ableToAirAttack flag allows one air action per airborne spell,
 * whether a shoot, attack or second jump, and the idle, walk and land states set it back to true.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Spine;
using Spine.Unity;
using Solvorio.Controller;

namespace Solvorio.Gameplay
{
	[ActionCategory("Solvorio")]
	public class PlayerJump : CharacterFsmStateAction
	{
		public FsmEvent onGrounded;
		public FsmEvent onFalling;
		public FsmEvent onAttack;
		public FsmEvent onJump;
		public FsmEvent onHit;
		public FsmEvent onShoot;
		public FsmBool ableToAirAttack;
		public float attackMinimum;

		/// <summary>
		/// Starts at attackMinimum and keeps decreasing into negative values. With attackMinimum
		/// 0.1, input and falling are ignored for 0.1 s, and landing is checked only once the value
		/// reaches -0.1, which is 0.2 s after takeoff. Without this delay, a unit still touching
		/// the ground at takeoff would count as landed at once.
		/// </summary>
		private float currentAttackMinimum;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;

		public override void OnExit(){
			unit.health.onHitE -= OnHit;
		}

		private void OnHit (DamageInfo dmg, Vector3 damagePosition){
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			Fsm.Event (onHit);
		}

		public override void OnEnter()
		{
			AudioController.Play ("jump");

			movement.Jump();
			unit.health.onHitE += OnHit;
			currentAttackMinimum = attackMinimum;
		}

		public override void OnUpdate()
		{
			UpdateKeys();
			UpdateAttackMinimum ();
			SetMovement();
		}

		private void UpdateAttackMinimum(){
			currentAttackMinimum -= Time.deltaTime;
		}

		protected void UpdateKeys()
		{
			if (currentAttackMinimum > 0) {
				return;
			}
			if (PlayerInput.GetKeyDown(InputActions.SHOOT) && ableToAirAttack.Value) {
				ableToAirAttack.Value = false;
				Fsm.Event (onShoot);
				return;
			}
			if (PlayerInput.GetKeyDown(InputActions.ATTACK) && ableToAirAttack.Value) {
				ableToAirAttack.Value = false;
				Fsm.Event (onAttack);
				return;
			}
			if (PlayerInput.GetKeyDown(InputActions.JUMP) && ableToAirAttack.Value) {
				ableToAirAttack.Value = false;
				Fsm.Event (onJump);
				return;
			}
		}

		protected void SetMovement(){
			if (currentAttackMinimum > 0) {
				
				return;
			}
			// Once the lock-out ends, a downward velocity fires onFalling every frame, and this
			// happens before the landing check runs.
			if (movement.Velocity.y < 0) {
				Fsm.Event (onFalling);
			}

			if (currentAttackMinimum > -attackMinimum) {
				return;
			}
			if (movement.IsGrounded) {
				AudioController.Play ("land");
				Fsm.Event (onGrounded);
				return;
			}
		}
	}
}
