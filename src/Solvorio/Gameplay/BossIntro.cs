/*
 * Keeps the boss still and plays the intro animation once. The first animation completion on the
 * state fires onFinished; OnExit removes the handler if the state is left earlier.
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
	public class BossIntro : CharacterFsmStateAction
	{
		public string					anim;
		public FsmEvent					onFinished;
		private Spine.AnimationState	spineAnim => unit.characterAnim.skeletonAnimation.state;

		public override void OnEnter()
		{
			movement.SetDirection(Direction.NONE);
			spineAnim.Complete += OnIntroComplete;
			spineAnim.SetAnimation(0, anim, false);
		}
	
		protected void OnIntroComplete(TrackEntry track)
		{
			// No name check, so whichever animation completes first ends the intro.
			spineAnim.Complete -= OnIntroComplete;
			Fsm.Event(onFinished);
		}
		public override void OnExit()
		{
			base.OnExit();
			spineAnim.Complete -= OnIntroComplete;
		}
	}
}
