/*
 * Plays a one-shot shield-break animation on track 0 with the enemy held still. It sends
 * onFinished when the animation completes. The handler is removed both in the callback and on
 * exit, so it fires at most once for each entry and never after leaving.
 */
using Spine;
using UnityEngine;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory ("Solvorio")]
    public class EnemyShieldBreak : CharacterFsmStateAction
    {
        public string anim;

        public FsmEvent onFinished;

        Spine.AnimationState spineAnim { get { return unit.characterAnim.skeletonAnimation.state; } }

        public override void OnEnter ()
        {
            movement.SetDirection (Direction.NONE);

            spineAnim.Complete += OnAnimationComplete;
            spineAnim.SetAnimation (0, anim, false);
        }

        void OnAnimationComplete (TrackEntry track)
        {
            spineAnim.Complete -= OnAnimationComplete;

            Fsm.Event (onFinished);
        }

        public override void OnExit ()
        {
            spineAnim.Complete -= OnAnimationComplete;
        }
    }
}
