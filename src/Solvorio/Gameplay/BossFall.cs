/*
 * Two actions play a falling animation, wait until the unit reports ground, then play the landing
 * sound, shake the camera and fire onGrounded. BossFall plays a one-shot start animation first and
 * begins the ground check only after a completion, when it switches to the looping animation.
 * BossFall2 loops its animation and polls from entry. In both, OnExit kills the polling coroutine,
 * so a state left before landing sends no event.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using Spine;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using HutongGames.PlayMaker;
using MethodBase = System.Reflection.MethodBase;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;

namespace Solvorio.Gameplay
{
	[ActionCategory("Boss")]
	public class BossFall : CharacterFsmStateAction
	{
		public string					anim;
		public FsmEvent					onGrounded;

		private CoroutineHandle			currentCoroutine = default(CoroutineHandle);
		protected Spine.AnimationState spineAnim
		{
			get { return unit.characterAnim.skeletonAnimation.state; }
		}

		public override void OnEnter()
		{
			spineAnim.Complete += OnStartComplete;
			spineAnim.SetAnimation(0, anim + "_start", false);
		}

		private void OnStartComplete(TrackEntry track)
		{
			// Removed first so the handler runs once. It does not check the track name, so the
			// first completion of any animation on the state moves on to the loop.
			spineAnim.Complete -= OnStartComplete;
			spineAnim.SetAnimation(0, anim + "_loop", true);

			currentCoroutine = Timing.RunCoroutine(OnLoop());
		}

		private IEnumerator<float> OnLoop()
		{
			// Polled once per frame. If the unit is already grounded, the landing steps run on the
			// first pass.
			while (!unit.movement.IsGrounded)
			{
				yield return Timing.DeltaTime;
			}

			AudioController.Play("fallLand");
			ProCamera2DShake.Instance.Shake("BlownGrounded");
			Fsm.Event(onGrounded);
		}

		public override void OnExit()
		{
			base.OnExit();
			Timing.KillCoroutines(currentCoroutine);
			// Detaches the handler in case the state is left before any animation completes.
			spineAnim.Complete -= OnStartComplete;
		}
	}

	/// <summary>
	/// Same ground wait without the start animation; the loop animation and the polling both begin
	/// on entry.
	/// </summary>
	[ActionCategory("Boss")]
	public class BossFall2 : CharacterFsmStateAction
	{
		public string					anim;
		public FsmEvent					onGrounded;

		private CoroutineHandle			currentCoroutine = default(CoroutineHandle);
		protected Spine.AnimationState spineAnim
		{
			get { return unit.characterAnim.skeletonAnimation.state; }
		}

		public override void OnEnter()
		{
			spineAnim.SetAnimation(0, anim, true);
			currentCoroutine = Timing.RunCoroutine(OnLoop());
		}

		private IEnumerator<float> OnLoop()
		{
			while (!unit.movement.IsGrounded)
			{
				yield return Timing.DeltaTime;
			}

			AudioController.Play("fallLand");
			ProCamera2DShake.Instance.Shake("BlownGrounded");
			Fsm.Event(onGrounded);
		}

		public override void OnExit()
		{
			base.OnExit();
			Timing.KillCoroutines(currentCoroutine);
		}
	}
}
