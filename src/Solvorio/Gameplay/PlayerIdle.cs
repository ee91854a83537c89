/*
 * Idle state for the player's PlayMaker FSM. On entry it restores the air-action allowance, plays
 * the looping idle animation, stops movement and deactivates every attack hitbox. Each frame it
 * turns player input into at most one transition event. Hits reach it through the health
 * component's onHitE event, which is subscribed only while the state is active; the handler copies
 * the damage data into FSM variables and then fires onHit.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Solvorio.Controller;

namespace Solvorio.Gameplay
{
	[ActionCategory("Solvorio")]
	public class PlayerIdle : CharacterFsmStateAction
	{
		public AnimationNames anim;

		public FsmEvent onDirection;
		public FsmEvent onJump;
		public FsmEvent onAttack;
		public FsmEvent onShoot;
		public FsmEvent onHit;
		public FsmEvent onNotGrounded;
		public FsmEvent onCharge;
		public FsmBool ableToAirAttack;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;
		public FsmBool isOutro;

		/// <summary>
		/// Seconds that must pass before holding attack can start a charge. It starts at 0.1 on
		/// entry and counts down after UpdateKeys each frame.
		/// </summary>
		private float chargeTimer;

		public override void Reset()
		{

		}

		public override void OnEnter()
		{
			ableToAirAttack.Value = true;
			chargeTimer = 0.1f;
			unit.health.onHitE += OnHit;
			unit.characterAnim.SetAnimation (anim, true);
			unit.movement.SetDirection (Direction.NONE);
			unit.attackInfoHolder.DeactivateAllAttacks ();
		}

		public override void OnExit()
		{
			unit.health.onHitE -= OnHit;
		}

		private void OnHit (DamageInfo dmg, Vector3 damagePosition){
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			Fsm.Event (onHit);
		}

		public override void OnUpdate()
		{
			UpdateKeys();

			if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.H)){
				health.Heal(100);
			}
			if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.F)){
				unit.SetAnimationSpeed(2.0f);
			}
			if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.G)){
				unit.SetAnimationSpeed(1.0f);
			}

			chargeTimer -= Time.deltaTime;
		}

		private void UpdateKeys(){
			// The checks run in priority order and each one returns after firing its event.
			// Movement beats jump, jump beats attack, and the ground check comes last.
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
			// Holding attack leads to a charge only after chargeTimer drops below zero, about six
			// frames at 60 fps, and only if the player has at least one special level. A fresh
			// press is caught first by the GetKeyDown check above.
			if (chargeTimer < 0f && PlayerInput.GetKey(InputActions.ATTACK) && Player.Instance.specialLevel > 0) {
				Fsm.Event (onCharge);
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
