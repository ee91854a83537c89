/*
 * Plays a dash attack as a PlayMaker state. The charge animation starts at once, while a coroutine
 * waits preChargeDuration and then drives the boss forward at chargeSpeed for chargeDuration with
 * a charge attack active. The state ends when the animation completes, not when the dash ends, so
 * the animation length decides when onFinished is sent. currentCoroutine is reassigned from the
 * wait to the dash, so OnExit stops whichever one is running.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using HutongGames.PlayMaker;
using MovementEffects;
using Spine.Unity;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossChargeDash : CharacterFsmStateAction
    {
        public int index;
        public string chargeAnim;
        public float preChargeDuration;
        public float chargeDuration;
        public float chargeSpeed;

        [ObjectType(typeof(Direction))]
        public FsmEnum directionVar;

        protected CoroutineHandle currentCoroutine;
        protected CoroutineHandle soundCoroutine;
        protected Transform target;
        
        public FsmEvent onFinished;
        
        protected AttackInfoHolder attackInfoHolder
        {
            get => unit.attackInfoHolder;
        }

        protected Spine.AnimationState spineAnim
        {
            get => unit.characterAnim.skeletonAnimation.state;
        }


        public override void Awake()
        {
            base.Awake();

            target = Player.Instance.transform;
        }

        public override void OnEnter()
        {
            spineAnim.Complete += OnChargeComplete;
            spineAnim.SetAnimation(0, chargeAnim, false);

            currentCoroutine =  Timing.RunCoroutine(PreCharge());
        }

        protected IEnumerator<float> PreCharge()
        {
            // This loop only waits; this state never changes the facing, so the dash keeps the
            // direction the boss had on entry.
            for (float i = 0; i < preChargeDuration; i += Time.deltaTime)
            {
                yield return Time.deltaTime;
            }
            currentCoroutine = Timing.RunCoroutine(Charge());
        }

        IEnumerator<float> StepSound()
        {
            // The counter starts at 0.3, so the six step cues fall about 0.1, 0.25, 0.4, 0.55, 0.7
            // and 0.85 seconds after the coroutine starts, at most one per frame.
            float[] stepDuration = {0.4f, 0.55f, 0.7f,  0.85f, 1f, 1.15f};
            int durationIndex = 0;
            for (var i = 0.3f; i < 1.2f; i += Time.deltaTime)
            {
                if (stepDuration[durationIndex] < i)
                {
                    AudioController.Play("bossStep");
                    if (++durationIndex >= stepDuration.Length)
                    {
                        yield break;
                    }
                }
                yield return Timing.DeltaTime;
            }
        }

        protected IEnumerator<float> Charge()
        {
            AudioController.Play("boss2Dash");
            // Charge and OnExit both use groundAttacks[index], so the attack started here is the
            // same entry that gets ended.
            unit.attack.PerformChargeAttack(attackInfoHolder.groundAttacks[index]);
            for (float i = 0; i < chargeDuration; i += Time.deltaTime)
            {
                // Facing is read every frame, so a turn made elsewhere during the dash changes its
                // direction.
                movement.OverrideDirection(animation.isFacingRight ? 1 : -1, chargeSpeed);
                yield return Timing.DeltaTime;
            }
            // If the state exits before chargeDuration, OnExit kills the coroutine and does the
            // same two steps itself.
            unit.attack.DoneChargeAttack(attackInfoHolder.groundAttacks[index]);
            movement.SetDirection(Direction.NONE);
        }

        protected void OnChargeComplete(Spine.TrackEntry trackEntry)
        {
            // Completions of other animations are ignored; sending onFinished leaves the state,
            // and OnExit then stops any dash still running.
            if (trackEntry.Animation.Name == chargeAnim)
            {
                spineAnim.Complete -= OnChargeComplete;

                Fsm.Event(onFinished);
            }
        }

        public override void OnExit()
        {
            Timing.KillCoroutines(currentCoroutine);
            Timing.KillCoroutines(soundCoroutine);
            spineAnim.Complete -= OnChargeComplete;
            unit.attack.DoneChargeAttack(attackInfoHolder.groundAttacks[index]);
            movement.SetDirection(Direction.NONE);
        }


        protected virtual void SetFacing(Direction currentDirection)
        {
            directionVar.Value = currentDirection;
            animation.SetFacing(currentDirection.ToFacingRight());
            unit.hitboxContainer.FlipX = currentDirection.ToFacingRight();
            unit.attackInfoHolder.FlipX = currentDirection.ToFacingRight();
        }
    }
}
