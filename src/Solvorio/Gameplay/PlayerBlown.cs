/*
 * Player knockback state. Entry calls OverrideStop(true) (undone on exit), resets scale, launches
 * the unit away from the damage position and plays 'hit_drop_start'. Completion callbacks then
 * chain the animations: start leads to the looping fall, a coroutine waits for the ground, landing
 * plays 'hit_drop_land' with a sound and a camera shake, then 'stand_up' plays, and only its
 * completion sends onFinished. A hit at any point sets isHit, stores the damage, stops the chain
 * and sends onHit.
 */
using System.Collections.Generic;

using UnityEngine;

using MovementEffects;

using Spine;

using Com.LuisPedroFonseca.ProCamera2D;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {

    [ActionCategory("Solvorio")]

    public class PlayerBlown : CharacterFsmStateAction {



		[UIHint(UIHint.Variable)]

		[ObjectType(typeof(DamageInfo))]

		public FsmObject damage;

		public FsmVector3 damagePosition;



		public FsmEvent onFinished;

		public FsmEvent onHit;



		private CoroutineHandle currentCoroutine;



		private Spine.AnimationState spineAnim {

			get {

				return unit.characterAnim.skeletonAnimation.state;

			}

		}



		private bool isHit;



		public override void OnEnter()

		{

			unit.movement.OverrideStop(true);



			isHit = false;



			unit.transform.localScale = Vector3.one;



			spineAnim.Complete += OnStartComplete;

			spineAnim.SetAnimation(0, "hit_drop_start", false);



			health.onHitE += OnHit;



			// damagePosition must already hold the hit point, because ForceToAir reads it.
			ForceToAir((DamageInfo)damage.Value);

		}

		public override void OnExit()

		{

			unit.movement.OverrideStop(false);



			health.onHitE -= OnHit;

			Timing.KillCoroutines(currentCoroutine);

			spineAnim.Complete -= OnStartComplete;

			spineAnim.Complete -= OnLandComplete;

			spineAnim.Complete -= OnStandUpComplete;

		}



		protected void OnHit(DamageInfo dmg, Vector3 damagePosition) {

			isHit = true;

			Timing.KillCoroutines(currentCoroutine);



			damage.Value = dmg;

			this.damagePosition.Value = damagePosition;



			spineAnim.Complete -= OnStartComplete;

			spineAnim.Complete -= OnLandComplete;



			Fsm.Event(onHit);

		}



		private void ForceToAir(DamageInfo damage) {

			// rightSide is true when the unit is right of the damage point. Example: unit at x=3,
			// damage at x=5 gives false, so facingInt is -1 and the push goes left.
			bool rightSide = unit.transform.position.x - damagePosition.Value.x > 0;



			float xForce = damage.blownForce.x;

			if (damage.blownForce == Vector3.zero) {

				// A zero blownForce still pushes sideways by 10, but its y stays 0.
				xForce = 10;

			}

			int facingInt = !rightSide ? -1 : 1;

			

			Vector3 jumpToAir = new Vector3(xForce * facingInt, damage.blownForce.y);

			movement.ForceToAir(jumpToAir);

		}



		private void OnStartComplete(TrackEntry track) {

			spineAnim.Complete -= OnStartComplete;



			spineAnim.SetAnimation(0, "hit_drop_loop", true);



			currentCoroutine = Timing.RunCoroutine(OnLoop());

		}



		private IEnumerator<float> OnLoop() {



			while(!unit.movement.IsGrounded) {

				yield return Timing.DeltaTime;

			}



			// A hit during the fall has already sent onHit, so the landing sequence is skipped.
			if (isHit) {

				yield break;

			}



			AudioController.Play("fallLand");

			spineAnim.SetAnimation(0, "hit_drop_land", false);



			spineAnim.Complete += OnLandComplete;

			movement.SetDirection(Direction.NONE);



			ProCamera2DShake.Instance.Shake("BlownGrounded");

		}



		private void OnLandComplete(TrackEntry track) {

			spineAnim.Complete -= OnLandComplete;



			spineAnim.SetAnimation(0, "stand_up", false);

			spineAnim.Complete += OnStandUpComplete;

			movement.SetDirection(Direction.NONE);

		}



		private void OnStandUpComplete(TrackEntry track) {

			spineAnim.Complete -= OnStandUpComplete;



			if (isHit) {

				return;

			}



			Fsm.Event(onFinished);



		}



    }

}
