/*
 * Drives the player through the level-start sequence, which may be frozen behind a dialog. In the
 * tutorial scene, OnEnter opens the intro dialog and freezes time until it closes, then starts the
 * walk-in. On gameplay levels it only waits out a pending dialog and then fires onHit. On any
 * other level the walk-in starts at once, with the hitbox enabled and step sounds running. Every
 * coroutine is stored in the single stepCoroutine handle, and OnExit kills whichever one it holds
 * last.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

namespace Solvorio.Gameplay{
	[ActionCategory("Solvorio")]
	public class PlayerIntro : CharacterFsmStateAction
	{
		public FsmEvent onHit;

		private HitableHitbox hitableHitbox;
		private CoroutineHandle stepCoroutine;

		public override void Awake (){
			base.Awake();
			hitableHitbox = unit.GetComponentInChildren<HitableHitbox>();
		}

		public override void OnEnter(){
			if (SceneManager.GetActiveScene ().name == "Level_Tutorial"){
				DialogController.Instance.IntroDialog ();
				ForceDialog(true);
				return;
			}

			if (GameplayController.Instance.levelType != LevelType.NOT_GAMEPLAY) {
				if(DialogController.Instance.IsDialog(true)){
					ForceDialog(false);
				}
				return;
			}

			GameplayEventsManager.OnStartBegin ();
			hitableHitbox.enabled = true;
			stepCoroutine = Timing.RunCoroutine (StepSound ());
		}

		/// <summary>
		/// Freezes the player in place with the hitbox off before the dialog coroutine runs. With
		/// isIntro true the walk-in resumes after the dialog; with false the state ends with onHit.
		/// </summary>
		private void ForceDialog(bool isIntro){
			hitableHitbox.enabled = false;
			movement.SetDirection (Direction.NONE);
			movement.OverrideDirection (0, 0);
			GameplayEventsManager.OnStartBegin ();

			if (isIntro) {
				stepCoroutine = Timing.RunCoroutine (WaitForDialog (true));
			}else {
				stepCoroutine = Timing.RunCoroutine (WaitForDialog (false));
			}
		}

		/// <summary>
		/// Time scale and animation speed are restored unconditionally, so leaving the state in
		/// mid-dialog does not keep the game paused.
		/// </summary>
		public override void OnExit(){
			GameplayEventsManager.OnStartEnd ();
			Timing.KillCoroutines (stepCoroutine);
			hitableHitbox.enabled = false;
			movement.SetDirection (Direction.NONE);
			animation.SetAnimationSpeed (1.0f);
			Time.timeScale = 1.0f;
		}

		public override void OnUpdate(){
			// If a dialog is still pending when the hitbox is touched, the walk-in stops and onHit
			// is sent only after the dialog closes.
			if(hitableHitbox.enabled && hitableHitbox.IsHit()){
				if (DialogController.Instance.IsDialog (true)) {
					Timing.KillCoroutines (stepCoroutine);
					hitableHitbox.enabled = false;
					movement.SetDirection (Direction.NONE);
					movement.OverrideDirection (0, 0);
					stepCoroutine = Timing.RunCoroutine (WaitForDialog (false));
				} else {
					Fsm.Event(onHit);
				}
			}
		}

		private IEnumerator<float> WaitForDialog (bool isIntro) {
			Time.timeScale = 0f;
			animation.SetAnimationSpeed (0f);

			// After one frame the time scale is zeroed again. The loop then polls every frame
			// until no dialog is showing.
			yield return 0;
			Time.timeScale = 0f;
			while (DialogController.Instance.IsDialog ()) {
				yield return Timing.DeltaTime;
			}

			if (isIntro) {
				animation.SetAnimationSpeed (1f);
				Time.timeScale = 1f;

				GameplayEventsManager.OnStartBegin();
				hitableHitbox.enabled = true;
				stepCoroutine = Timing.RunCoroutine (StepSound ());
			} else {
				Fsm.Event (onHit);

			}
		}

		/// <summary>
		/// Plays a step sound twice per walk loop based on track 0's animation time: once between
		/// 0.05 and 0.32, and once past 0.32. The two flags alternate so each sound plays once per
		/// loop. For example, times 0.1, then 0.4, then 0.06 after the loop wraps play step one,
		/// step two, then step one again.
		/// </summary>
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
