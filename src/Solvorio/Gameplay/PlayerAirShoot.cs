/*
 * Player shooting while airborne. Entry clears the movement direction and starts a coroutine. The
 * coroutine plays the current weapon's '_air' animation, fires through ActivateWeapon, waits the
 * time that call returns, and restarts itself while the shoot key is still held. Releasing the key
 * stops the repeat and makes the next animation completion send onFinished. Pressing the key again
 * kills the coroutine and starts over. Landing sends onGrounded, damage sends onHit, and a current
 * weapon type of COUNT ends the state at once.
 */
using System.Collections.Generic;



using MovementEffects;



using Spine;



using UnityEngine;



using HutongGames.PlayMaker;



using Solvorio.Controller;



namespace Solvorio.Gameplay {

    [ActionCategory("Solvorio")]

    public class PlayerAirShoot : CharacterFsmStateAction {

        public FsmEvent onFinished;

		public FsmEvent onHit;

		public FsmEvent onGrounded;



		[UIHint(UIHint.Variable)]

		[ObjectType(typeof(DamageInfo))]

		public FsmObject damage;

		public FsmVector3 damagePosition;



		private AttackInfoHolder attacks;

		private Spine.AnimationState spineAnim {

			get {

				return unit.characterAnim.skeletonAnimation.state;

			}

		}



		private float duration;

		private bool isHold;

		private CoroutineHandle holdCoroutine;





		public override void Awake()

		{

			base.Awake();



			attacks = unit.attackInfoHolder;

		}



		public override void OnEnter()

		{

			movement.SetDirection(Direction.NONE);



			isHold = true;



			holdCoroutine = Timing.RunCoroutine(HoldShoot());



			health.onHitE += OnHit;

		}



		protected void OnHit(DamageInfo dmg, Vector3 damagePosition) {

			damage.Value = dmg;

			this.damagePosition.Value = damagePosition;



			// Clearing isHold keeps the running coroutine from scheduling another shot.
			isHold = false;

			unit.attack.CancelAnimation();

			Fsm.Event(onHit);

		}



		private IEnumerator<float> HoldShoot() {

			if (attacks.GetCurrentWeaponType() == WeaponType.COUNT) {

				Fsm.Event(onFinished);

				yield break;

			}



			SetAnimation();



			// ActivateWeapon receives the duration just computed by SetAnimation. Its result is
			// the delay before the hold check.
			yield return Timing.WaitForSeconds(attacks.ActivateWeapon(duration));



			if (isHold) {

				holdCoroutine = Timing.RunCoroutine(HoldShoot());

			}

		}



		public override void OnUpdate()

		{

			UpdateKeys();



			if (movement.IsGrounded) {

				AudioController.Play("land");

				Fsm.Event(onGrounded);

			}

		}



		private void UpdateKeys() {

			if (isHold && PlayerInput.GetKeyUp(InputActions.SHOOT)){

				isHold = false;

				// The handler is armed only on release, so held shots never end the state on
				// completion.
				spineAnim.Complete += OnAnimationComplete;

			}



			if (!isHold && PlayerInput.GetKeyDown(InputActions.SHOOT)) {

				// The handler is removed before restarting, so the new shot's completion doesn't
				// end the state while the key is held.
				spineAnim.Complete -= OnAnimationComplete;

				Timing.KillCoroutines(holdCoroutine);



				isHold = true;



				holdCoroutine = Timing.RunCoroutine(HoldShoot());

				return;

			}

		}



		private void SetAnimation() {

			TrackEntry trackEntry = spineAnim.SetAnimation(0, attacks.GetCurrentWeaponAnim() + "_air", false);



			// Duration is scaled by track speed. Example: a 0.6 second animation at TimeScale 2
			// gives 0.3.
			duration = trackEntry.Animation.Duration / trackEntry.TimeScale;

		}



		private void OnAnimationComplete(TrackEntry trackEntry) {

			Fsm.Event(onFinished);

		}



		public override void OnExit()

		{

			spineAnim.Complete -= OnAnimationComplete;



			health.onHitE -= OnHit;



			Timing.KillCoroutines(holdCoroutine);

		}

	}

}
