/*
 * Plays a three-part roll driven by Spine animation completion events. On entry it plays a sound
 * and roll_start once. When that finishes, roll_loop loops and the Roll coroutine moves the enemy
 * for the roll duration, turning at platform edges. Then roll_end plays and its completion sends
 * onPatrol. Each Complete handler is removed both in its own callback and in OnExit. Leaving
 * mid-roll therefore cannot fire a later stage.
 */
using Spine;
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory ("Solvorio")]
    public class EnemyRoll : CharacterFsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [ObjectType (typeof(Direction))]
        public FsmEnum directionVar;

        public FsmEvent onPatrol;

        protected IEnemyRoll rollData;

        private CoroutineHandle rollCoroutine;

        /// <summary>
        /// The animation state is looked up again on every access rather than cached.
        /// </summary>
        Spine.AnimationState spineAnim { get { return unit.characterAnim.skeletonAnimation.state; } }

        public override void Awake ()
        {
            base.Awake ();

            rollData = movement.GetComponent<IEnemyRoll> ();
        }

        public override void OnEnter ()
        {
            // The handler is attached before the animation starts so its completion cannot be
            // missed.
            spineAnim.Complete += OnStartComplete;

            AudioController.Play ("enemyRoll");
            spineAnim.SetAnimation (0, "roll_start", false);
        }

        private void OnStartComplete (TrackEntry track)
        {
            // The handler is removed first because Spine raises Complete on every pass of the
            // looping roll_loop. Otherwise each pass would start another Roll coroutine.
            spineAnim.Complete -= OnStartComplete;

            spineAnim.SetAnimation (0, "roll_loop", true);
            rollCoroutine = Timing.RunCoroutine (Roll ());
        }

        protected IEnumerator<float> Roll ()
        {
            // Stop stays overridden for the whole roll and is released after roll_end starts or on exit.
            unit.movement.OverrideStop (true);
            // The duration is re-read on every pass, so it must return a steady value for the roll
            // to end predictably.
            for (float i = 0; i < rollData.GetRollDuration (); i += Time.deltaTime) {
				if (movement == null)
					yield break;

                PlatformerGridNode pn = (PlatformerGridNode)AstarPath.active.GetNearest (movement.transform.position).node;
                // Unlike the chase states, this turns at any edge whatever the current facing: a
                // left edge always sets facing right.
                if (pn.isEdgeLeft || pn.isEdgeRight) {
                    if (pn.isEdgeLeft)
                   		SetFacing (true);
					
                    else if (pn.isEdgeRight)
                   		SetFacing (false);
                }

                // The direction is re-applied every frame so an edge turn takes effect on the next
                // step.
                movement.OverrideDirection (animation.isFacingRight ? 1 : -1, rollData.GetRollSpeed ());

                yield return Timing.DeltaTime;
            }
            			// The end handler is attached before roll_end starts, for the same reason
            			// as on entry.
            			spineAnim.Complete += OnEndComplete;
			spineAnim.SetAnimation (0, "roll_end", false);
			unit.movement.OverrideStop (false);
		}

		void OnEndComplete (TrackEntry track)
		{
			spineAnim.Complete -= OnEndComplete;

			Fsm.Event (onPatrol);
        }

        public override void OnExit ()
        {
            movement.SetDirection (Direction.NONE);
            // The coroutine is killed so the enemy stops being driven once the state changes.
            Timing.KillCoroutines (rollCoroutine);
            // Removing a handler that was never attached does nothing, so both removals are
            // harmless at any stage of the roll.
            spineAnim.Complete -= OnStartComplete;
            spineAnim.Complete -= OnEndComplete;
            unit.movement.OverrideStop (false);
        }

        protected void SetFacing (bool isRight)
        {
            animation.SetFacing (isRight);
            unit.hitboxContainer.FlipX = isRight;
            unit.attackInfoHolder.FlipX = isRight;
        }
    }
}
