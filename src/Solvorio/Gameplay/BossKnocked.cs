/*
 * Two stagger actions play a chain of animations in which each Complete handler attaches the next,
 * then fire onFinished. BossKnocked plays an impact sound and chargeEndAnim, then staggerStartAnim
 * with a dizzy sound, loops staggerLoopAnim for staggerLoopDuration seconds, and ends with
 * staggerEndAnim. BossKnockedNoLand skips the charge-end step and starts the dizzy sound on entry.
 * Each handler checks the animation name, so other completions do not advance the chain. OnExit
 * detaches every handler, kills the loop timer and stops the dizzy sound; the zero-health event
 * also stops the sound.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using Spine;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;
using MethodBase = System.Reflection.MethodBase;
using Com.LuisPedroFonseca.ProCamera2D;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
	[ActionCategory("Boss")]
	public class BossKnocked : CharacterFsmStateAction
	{
		public string					chargeEndAnim;
		public string					staggerStartAnim;
		public string					staggerLoopAnim;
		public string					staggerEndAnim;
		public float					staggerLoopDuration;
		public FsmEvent					onFinished;
		private CoroutineHandle			currentCoroutine;
		/// <summary>
		/// Dizzy sound handle, null until played. It is kept so that exit, zero health or the end
		/// of the loop can stop it.
		/// </summary>
		private AudioObject				loopSound;
		private Spine.AnimationState	spineAnim => unit.characterAnim.skeletonAnimation.state;
		
		private void OnZeroHealth() {
			if (loopSound != null)
			{
				loopSound.Stop();
			}
		}
		public override void OnExit()
		{
			// Removing a handler that was never added is a no-op for C# events, so exit can detach
			// all of them whatever step was reached.
			GameplayEventsManager.OnZeroHealthE -= OnZeroHealth;
			Timing.KillCoroutines(currentCoroutine);
			spineAnim.Complete -= OnChargeEndComplete;
			spineAnim.Complete -= OnStaggerStartComplete;
			spineAnim.Complete -= OnStaggerEndComplete;
			if (loopSound != null)
			{
				loopSound.Stop();
			}
		}
		public override void OnEnter()
		{
			// A boss that is already dead leaves at once, with no sound, shake or subscription.
			if (unit.health.IsDead)
			{
				Fsm.Event(onFinished);
				return;
			}
			AudioController.Play("metalImpact");
			ProCamera2DShake.Instance.Shake("BossKnocked");
			movement.SetDirection(Direction.NONE);
			GameplayEventsManager.OnZeroHealthE += OnZeroHealth;
			spineAnim.Complete += OnChargeEndComplete;
			spineAnim.SetAnimation(0, chargeEndAnim, false);
		}

		protected void OnChargeEndComplete(TrackEntry track)
		{
			if (track.Animation.Name != chargeEndAnim) return;
			spineAnim.Complete -= OnChargeEndComplete;
			// The next handler is attached before its animation starts so that completion is
			// caught.
			spineAnim.Complete += OnStaggerStartComplete;		
			spineAnim.SetAnimation(0, staggerStartAnim, false);
			loopSound = AudioController.Play("bossDizzy");
		}

		protected void OnStaggerStartComplete(TrackEntry track) {
			if (track.Animation.Name != staggerStartAnim) return;
			spineAnim.Complete -= OnStaggerStartComplete;
			spineAnim.SetAnimation(0, staggerLoopAnim, true);
			
			currentCoroutine = Timing.RunCoroutine(StaggerLoop());
		}
		
		IEnumerator<float> StaggerLoop() {
			// Adds up Time.deltaTime per frame: staggerLoopDuration 1.5 at 60 fps gives about 90
			// frames.
			for (float i = 0; i < staggerLoopDuration; i += Time.deltaTime) {
				yield return Timing.DeltaTime;
			}

			// The sound stops as the end animation begins, not when it completes.
			spineAnim.Complete += OnStaggerEndComplete;
			spineAnim.SetAnimation(0, staggerEndAnim, false);
			if (loopSound != null)
			{
				loopSound.Stop();
			}
		}

		protected void OnStaggerEndComplete(TrackEntry track) {
			if (track.Animation.Name != staggerEndAnim) return;
			spineAnim.Complete -= OnStaggerEndComplete;
			Fsm.Event(onFinished);
		}
	}
	[ActionCategory("Boss")]
	public class BossKnockedNoLand : CharacterFsmStateAction
	{
		public string					staggerStartAnim;
		public string					staggerLoopAnim;
		public string					staggerEndAnim;
		public float					staggerLoopDuration;
		public FsmEvent					onFinished;
		private CoroutineHandle			currentCoroutine;
		private AudioObject				loopSound;
		private Spine.AnimationState	spineAnim => unit.characterAnim.skeletonAnimation.state;
		
		private void OnZeroHealth() {
			loopSound.Stop();
		}
		public override void OnExit()
		{
			GameplayEventsManager.OnZeroHealthE -= OnZeroHealth;
			Timing.KillCoroutines(currentCoroutine);
			// Detaches both chain handlers whatever step was reached, and stops the sound if it
			// was started.
			spineAnim.Complete -= OnStaggerStartComplete;
			spineAnim.Complete -= OnStaggerEndComplete;
			if (loopSound != null)
			{
				loopSound.Stop();
			}
		}
		public override void OnEnter()
		{
			// A dead boss leaves at once, before the zero-health subscription or the sound.
			if (unit.health.IsDead)
			{
				Fsm.Event(onFinished);
				return;
			}
            GameplayEventsManager.OnZeroHealthE += OnZeroHealth;
			ProCamera2DShake.Instance.Shake("BossKnocked");
			movement.SetDirection(Direction.NONE);
			spineAnim.Complete += OnStaggerStartComplete;		
			spineAnim.SetAnimation(0, staggerStartAnim, false);
			// Here the dizzy sound starts at entry, together with the first stagger animation.
			loopSound = AudioController.Play("bossDizzy");
		}

		protected void OnStaggerStartComplete(TrackEntry track) {
			// Other completions are ignored, so the loop starts only after staggerStartAnim.
			if (track.Animation.Name != staggerStartAnim) return;
			spineAnim.Complete -= OnStaggerStartComplete;
			spineAnim.SetAnimation(0, staggerLoopAnim, true);
			
			currentCoroutine = Timing.RunCoroutine(StaggerLoop());
		}
		
		IEnumerator<float> StaggerLoop() {
			// Loop timer: at 60 fps, staggerLoopDuration 2 lasts about 120 frames.
			for (float i = 0; i < staggerLoopDuration; i += Time.deltaTime) {
				yield return Timing.DeltaTime;
			}

			spineAnim.Complete += OnStaggerEndComplete;
			spineAnim.SetAnimation(0, staggerEndAnim, false);
			if (loopSound != null)
			{
				loopSound.Stop();
			}
		}

		protected void OnStaggerEndComplete(TrackEntry track) {
			if (track.Animation.Name != staggerEndAnim) return;
			spineAnim.Complete -= OnStaggerEndComplete;
			Fsm.Event(onFinished);
		}
	}
}
