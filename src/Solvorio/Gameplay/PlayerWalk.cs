/*
 * Walking state for the player. Each frame it checks input, ground contact, and whether a
 * grabbable unit is within reach of the GrabberHitbox. Jump, attack, shoot, a NONE direction or
 * leaving the ground each fire their own event and set isCancelGrab. A grabbable target that stays
 * in reach for grabDelay seconds starts a grab: the target is stored in grabbedUnit and onGrabbing
 * fires. OnExit kills the step-sound and grab coroutines and clears both grab flags, so each visit
 * starts fresh.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;
using MovementEffects;
using Spine;
using System.Collections.Generic;
using Spine.Unity;
using Solvorio.Controller;

namespace Solvorio.Gameplay
{
	[ActionCategory("Solvorio")]
	public class PlayerWalk : CharacterFsmStateAction
	{
		public FsmEvent onNoDirection;
		public FsmEvent onJump;
		public FsmEvent onAttack;
		public FsmEvent onShoot;
		public FsmEvent onHit;
		public FsmEvent onNotGrounded;
		public FsmEvent onGrabbing;
		public FsmInt grabCombo;
		public FsmBool ableToAirAttack;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;

		[ObjectType(typeof(Direction))]
		public FsmEnum directionVar;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(GrabbableHitBox))]
		public FsmObject grabbedUnit;

		public float grabDelay;

		/// <summary>
		/// Wraps the FSM's Direction variable. This state only reads it and leaves through
		/// onNoDirection once it becomes NONE.
		/// </summary>
		private Direction direction{
			get{
				return (Direction)directionVar.Value;
			}
			set{
				directionVar.Value = value;
			}
		}

		private CoroutineHandle currentCoroutine;
		/// <summary>
		/// Set by every exit event, so a grab countdown that finishes afterwards is dropped instead
		/// of grabbing.
		/// </summary>
		private bool isCancelGrab;
		private GrabberHitbox grabberHitbox;
		/// <summary>
		/// True while a GrabCountdown runs. It keeps CheckGrab from starting a second countdown on
		/// each frame.
		/// </summary>
		private bool isGrabCountdown;
		private CoroutineHandle stepCoroutine;
		public FsmBool isOutro;

		public override void Awake (){
			base.Awake();
			grabberHitbox = unit.GetComponentInChildren <GrabberHitbox>();
		}

		public override void OnEnter()
		{
			ableToAirAttack.Value = true;
			grabCombo.Value = -1;
			health.onHitE += OnHit;
			stepCoroutine = Timing.RunCoroutine (StepSound ());
			unit.attackInfoHolder.DeactivateAllAttacks ();
		}

		public override void OnExit()
		{
			Timing.KillCoroutines (stepCoroutine);
			Timing.KillCoroutines (currentCoroutine);
			isGrabCountdown = false;
			isCancelGrab = false;
			health.onHitE -= OnHit;
		}

		private void OnHit (DamageInfo dmg, Vector3 damagePosition){
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			Fsm.Event (onHit);
		}

		public override void OnUpdate()
		{
			// All three checks run every frame, even after one of them has fired an event.
			UpdateKeys();
			CheckGrounded();
			CheckGrab();
		}

		public override void OnLateUpdate(){
		}

		protected void UpdateKeys()
		{
			if (PlayerInput.GetKeyDown(InputActions.JUMP)) {
				isCancelGrab = true;
				Fsm.Event (onJump);
				return;
			}
			if (PlayerInput.GetKeyDown(InputActions.ATTACK)) {
				isCancelGrab = true;
				Fsm.Event (onAttack);
				return;
			}
			if (PlayerInput.GetKeyDown(InputActions.SHOOT)) {
				isCancelGrab = true;
				Fsm.Event (onShoot);
				return;
			}
			if (direction == Direction.NONE) {
				isCancelGrab = true;
				Fsm.Event (onNoDirection);
				return;
			}
		}

		private void CheckGrounded(){
			if (!unit.movement.IsGrounded) {
				isCancelGrab = true;
				Fsm.Event (onNotGrounded);
				return;
			}
		}

		private void CheckGrab(){
			if (isGrabCountdown) {
				return;
			}

			GrabbableHitBox grabbable = grabberHitbox.GrabbableUnit;
			if (grabbable && grabbable.IsGrabbable()) {
				currentCoroutine = Timing.RunCoroutine (GrabCountdown (grabbable));
			}
		}

		/// <summary>
		/// Plays a step sound at two points in the walk loop, before and after 0.32 s of track 0
		/// time. It samples from the first frame, without waiting a frame first.
		/// </summary>
		private IEnumerator<float> StepSound() {
			bool firstStep = false, secondStep = false;
			while (true) {
				if (!firstStep && animation.skeletonAnimation.state.GetCurrent(0).AnimationTime > 0.05f && animation.skeletonAnimation.state.GetCurrent(0).AnimationTime < 0.32f) {
					firstStep = true;
					secondStep = false;
					AudioController.Play ("stepAsphalt");
				}else if (!secondStep && animation.skeletonAnimation.state.GetCurrent(0).AnimationTime > 0.32f) {
					firstStep = false;
					secondStep = true;
					AudioController.Play ("stepAsphalt");
				}
				yield return 0;
			}
		}

		/// <summary>
		/// Waits grabDelay seconds of game time, checking after each frame that some grabbable unit
		/// is still in reach; if none is, the countdown ends without grabbing. It then grabs the
		/// unit seen at the start. For example, a grabDelay of 0.25 at 60 fps needs about 15 frames
		/// in a row with a target in reach.
		/// </summary>
		private IEnumerator<float> GrabCountdown(GrabbableHitBox grabbable){
			isGrabCountdown = true;
			for (float i = 0; i < grabDelay; i += Time.deltaTime) { 
				yield return Timing.DeltaTime;
				GrabbableHitBox newGrabbable = grabberHitbox.GrabbableUnit;
				if(!newGrabbable || !newGrabbable.IsGrabbable ()){
					isGrabCountdown = false;
					yield break;
				}
			}
			isGrabCountdown = false;
			// A cancel recorded during the countdown is consumed here and stops the grab.
			if (isCancelGrab) {
				isCancelGrab = false;
				yield break;
			}
			grabbedUnit.Value = grabbable;
			grabberHitbox.Grab();
			grabbable.Grabbed(grabberHitbox, true);
			Fsm.Event (onGrabbing);
		}
	}
}
