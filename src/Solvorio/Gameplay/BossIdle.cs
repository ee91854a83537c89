/*
 * Two actions keep the boss still while an animation plays, then fire onFinished. BossIdle waits
 * for one completion of anim. BossIdleTimed replays anim until it has completed idleCount times.
 * Both detach their Complete handler on exit, so a late completion cannot send the event from
 * another state.
 */
using MovementEffects;
using Spine;
using UnityEngine;
using HutongGames.PlayMaker;
using MethodBase = System.Reflection.MethodBase;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;

namespace Solvorio.Gameplay
{
 	[ActionCategory("Boss")]
 	public class BossIdle : CharacterFsmStateAction
	{
		public string					anim;
		public FsmEvent					onFinished;

		private Spine.AnimationState spineAnim
		{
			get { return unit.characterAnim.skeletonAnimation.state; }
		}

		public override void OnEnter()
		{
			movement.SetDirection(Direction.NONE);
			spineAnim.Complete += OnIdleComplete;
			spineAnim.SetAnimation(0, anim, false);
		}

		protected void OnIdleComplete(TrackEntry trackEntry)
		{
			// Completions of other animations leave the handler attached.
			if (trackEntry.Animation.Name != anim) return;
			spineAnim.Complete -= OnIdleComplete;
			Fsm.Event(onFinished);
		}
		public override void OnExit()
		{
			base.OnExit();
			spineAnim.Complete -= OnIdleComplete;
		}
	}
	[ActionCategory("Boss")]
	public class BossIdleTimed : CharacterFsmStateAction
	{
		public string					anim;
		public FsmEvent					onFinished;
		public int						idleCount;
		
		private int						currentIdle;

		private Spine.AnimationState spineAnim
		{
			get { return unit.characterAnim.skeletonAnimation.state; }
		}

		public override void OnEnter()
		{
			currentIdle = 0;
			movement.SetDirection(Direction.NONE);
			spineAnim.Complete += OnIdleComplete;
			spineAnim.SetAnimation(0, anim, false);
		}

		protected void OnIdleComplete(TrackEntry trackEntry)
		{
			// The counter only rises for completions of anim, because && short-circuits. With
			// idleCount 3, completions one and two restart anim and the third fires onFinished;
			// with 0 or 1, the first completion ends it. Any other completion also restarts anim.
			if (trackEntry.Animation.Name == anim && ++currentIdle >= idleCount)
			{
				spineAnim.Complete -= OnIdleComplete;
				Fsm.Event(onFinished);
			}
			else
			{
				spineAnim.SetAnimation(0, anim, false);
			}
		}
		public override void OnExit()
		{			
			base.OnExit();
			spineAnim.Complete -= OnIdleComplete;
		}
	}
}
