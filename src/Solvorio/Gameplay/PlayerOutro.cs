/*
 * End-of-level sequence for the player, run as a chain of MEC coroutines started in OnEnter. A
 * pending dialog first freezes time and animation until it closes. On gameplay levels the state
 * then fires onHit at once. Elsewhere it enables the hitbox, plays step sounds and arms a
 * two-second fallback, so onHit fires on whichever comes first: a hitbox contact or the timer.
 * OnExit kills all three coroutines and reports the finish through GameplayEventsManager.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

namespace Solvorio.Gameplay{
	[ActionCategory("Solvorio")]
	public class PlayerOutro: CharacterFsmStateAction{
		public FsmEvent onHit;

		private HitableHitbox hitableHitbox;
		private CoroutineHandle outroCoroutine;
		private CoroutineHandle currentCoroutine;
		private CoroutineHandle stepCoroutine;

		public override void Awake (){
			base.Awake();
			hitableHitbox = unit.GetComponentInChildren<HitableHitbox>();
		}

		private IEnumerator<float> Outro() {
			if (DialogController.Instance.IsDialog (false)) {
				movement.SetDirection (Direction.NONE);
				movement.OverrideDirection (0, 0);  
				// WaitUntilDone suspends Outro until the dialog coroutine ends, so the level-type
				// check below runs only after time is restored.
				yield return Timing.WaitUntilDone(Timing.RunCoroutine (WaitForDialog ()));
			}

			if (GameplayController.Instance.levelType != LevelType.NOT_GAMEPLAY) {
				Fsm.Event(onHit);
				yield break;
			}

			currentCoroutine = Timing.RunCoroutine(DelayedHit());
			hitableHitbox.enabled = true;
			stepCoroutine = Timing.RunCoroutine (StepSound ());
		}

		private IEnumerator<float> DelayedHit(){
			// Adds up Time.deltaTime, so the two seconds are measured in game time and make no
			// progress while the time scale is zero.
			for (float i = 0; i < 2f; i += Time.deltaTime) { 
				yield return Timing.DeltaTime;
			}
			Fsm.Event (onHit);
		}

		private IEnumerator<float> WaitForDialog () {
			Time.timeScale = 0f;
			animation.SetAnimationSpeed (0f);
			while (DialogController.Instance.IsDialog ()) {
				yield return Timing.DeltaTime;
			}
			Time.timeScale = 1f;
			animation.SetAnimationSpeed (1f);
		}

		public override void OnEnter(){
			outroCoroutine = Timing.RunCoroutine (Outro());
		}

		public override void OnExit(){
			hitableHitbox.enabled = false;
			Timing.KillCoroutines (outroCoroutine);
			Timing.KillCoroutines (stepCoroutine);
			Timing.KillCoroutines (currentCoroutine);
			movement.SetDirection(Direction.NONE);
			GameplayEventsManager.OnSetActiveFinish (true);
		}

		public override void OnUpdate(){
			if(hitableHitbox.enabled && hitableHitbox.IsHit()){
				Fsm.Event(onHit);
			}
		}

		private IEnumerator<float> StepSound() {
			yield return 0;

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
	}
}
