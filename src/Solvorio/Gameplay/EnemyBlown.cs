/*
 * Plays the knocked-into-the-air reaction for an enemy. On entry it cancels any jump, disables the
 * health collider, launches the unit away from the damage position and starts hit_drop_start.
 * Spine completion callbacks chain the steps: the start animation leads to a looping fall, and a
 * coroutine waits for landing, then plays hit_drop_land with a camera shake. Landing leads to
 * stand_up, and stand-up restores grabbability and both colliders before raising onFinished. Each
 * handler unsubscribes itself before the next is added, so one completion advances exactly one
 * step.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;
using Spine;
using Com.LuisPedroFonseca.ProCamera2D;

namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class EnemyBlown : CharacterFsmStateAction
    {
        private Spine.AnimationState spineAnim { get { return unit.characterAnim.skeletonAnimation.state; } }

        [UIHint(UIHint.Variable), ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        public FsmEvent onFinished;

        private GrabbableHitBox hitbox;

        public override void Awake()
        {
            base.Awake();
            hitbox = unit.health.GetComponent<GrabbableHitBox>();
        }

        public override void OnEnter()
        {
            movement.CancelJump();

            unit.health.SetHealthCollider(false);

            spineAnim.Complete += OnStartComplete;
            spineAnim.SetAnimation(0, "hit_drop_start", false);

            ForceToAir((DamageInfo)damage.Value);

            if (hitbox != null)
            {
                hitbox.isGrabbable = false;
            }
        }

        private void ForceToAir(DamageInfo damage)
        {
            // Without a damage transform the unit is always pushed right; otherwise it is pushed
            // to the side away from damagePosition.
            bool isBlownRight = damage.transform == null ? true : unit.transform.position.x - damagePosition.Value.x > 0;
            float blownForce = damage.blownForce.x;
            // A zero blownForce falls back to a horizontal force of 10 with the zero y kept,
            // giving (10, 0) or (-10, 0).
            if (damage.blownForce == Vector3.zero)
            {
                blownForce = 10f;
            }
            int blownDir = isBlownRight ? 1 : -1;
            Vector3 force = new Vector3(blownForce * blownDir, damage.blownForce.y);
            movement.ForceToAir(force);
        }

        private void OnStartComplete(TrackEntry track)
        {
            spineAnim.Complete -= OnStartComplete;
            spineAnim.SetAnimation(0, "hit_drop_loop", true);
            Timing.RunCoroutine(OnLoop());
        }

        private IEnumerator<float> OnLoop()
        {
            // The short wait and the extra frame let the launch lift the unit off the ground
            // before IsGrounded is polled.
            yield return Timing.WaitForSeconds(0.1f);
            yield return Timing.DeltaTime;
            while (!unit.movement.IsGrounded)
            {
                yield return Timing.DeltaTime;
            }

            movement.CancelJump();

            AudioController.Play("fallLand");

            spineAnim.SetAnimation(0, "hit_drop_land", false);
            spineAnim.Complete += OnLandComplete;
            movement.SetDirection(Direction.NONE);

            ProCamera2DShake.Instance.Shake("BlownGrounded");
        }

        private void OnLandComplete(TrackEntry track)
        {
            spineAnim.Complete -= OnLandComplete;
            spineAnim.SetAnimation(0, "stand_up", false);

            spineAnim.Complete += OnStandUpComplete;
            movement.SetDirection(Direction.NONE);
            unit.health.SetActiveCollider(false);
        }

        private void OnStandUpComplete(TrackEntry track)
        {
            spineAnim.Complete -= OnStandUpComplete;
            if (hitbox != null)
            {
                hitbox.isGrabbable = true;
            }

            unit.health.SetHealthCollider(true);
            unit.health.SetActiveCollider(true);
            Fsm.Event(onFinished);
        }
    }
}
