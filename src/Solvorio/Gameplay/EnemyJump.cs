/*
 * Drives a jump in steps. OnEnter makes the grab hitbox ungrabbable and plays jump_start. When
 * that animation completes, the jump animation loops, the jump sound plays and the movement jumps.
 * After a short delay every update checks the ground: grounded raises onGrounded, otherwise the
 * unit keeps moving the way it faces and raises onFalling once its vertical velocity turns
 * negative. A hit at any point stores the damage data and raises onHit.
 */
using MovementEffects;
using System.Collections.Generic;

namespace Solvorio.Gameplay
{
    using Spine;
    using DG.Tweening;
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyJump : CharacterFsmStateAction
    {
        public string anim;
        public FsmEvent onGrounded, onFalling, onHit;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;
        private GrabbableHitBox hitbox;
        bool isJump;
        Spine.AnimationState spineAnim
        { get { return unit.characterAnim.skeletonAnimation.state; } }

        public override void Awake()
        {
            base.Awake();
            hitbox = unit.health.GetComponent<GrabbableHitBox>();
        }

        public override void OnExit()
        {
            // Needed when the state is left during jump_start, so the handler does not run later
            // under another state.
            spineAnim.Complete -= OnStartComplete;
            unit.health.onHitE -= OnHit;
        }


        void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            Fsm.Event(onHit);
        }

        public override void OnEnter()
        {
            if (hitbox != null)
            {
                hitbox.isGrabbable = false;
            }
            isJump = false;
            spineAnim.Complete += OnStartComplete;
            spineAnim.SetAnimation(0, "jump_start", false);
            unit.health.onHitE += OnHit;
        }


        void OnStartComplete(TrackEntry track)
        {

            animation.SetAnimation(anim, true);
            spineAnim.Complete -= OnStartComplete;
            AudioController.Play("jump");
            movement.Jump();
            Timing.RunCoroutine(JumpTimer());
        }

        /// <summary>
        /// Waits four coroutine steps before enabling the checks in OnUpdate, so the ground test
        /// does not run while the unit may still be touching the floor at take-off.
        /// </summary>
        IEnumerator<float> JumpTimer()
        {
            yield return Timing.DeltaTime;
            yield return Timing.DeltaTime;
            yield return Timing.DeltaTime;
            yield return Timing.DeltaTime;
            isJump = true;
        }

        public override void OnUpdate()
        {
            if (!isJump)
                return;
            if (movement.IsGrounded)
            {
                Fsm.Event(onGrounded);
            }
            else
            {
                movement.SetDirection(animation.isFacingRight ? 1 : -1);
                SetMovement();
            }
        }

        protected void SetMovement()
        {

            if (movement.Velocity.y < 0)
            {
                Fsm.Event(onFalling);
            }
        }
    }
}
