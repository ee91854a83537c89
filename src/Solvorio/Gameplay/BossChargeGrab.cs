/*
 * Runs a boss grab charge as a PlayMaker state, but only while the boss is near the middle of the
 * screen; otherwise it sends onCheck at once. The grab animation plays while the boss turns to
 * face the player for preChargeDuration, and then a run with step sounds lasts up to
 * chargeDuration. A grabbable unit that touches the grabber hitbox during the run is seized, and
 * onGrab is sent. If nothing is caught, the run stops and the state waits for the animation to
 * finish and send onFinished.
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
    public class BossChargeGrab : CharacterFsmStateAction
    {
        [ObjectType(typeof(Boss1Attack))]
        public FsmEnum previousAttack;

        public int chargeAttackID;

        public float preChargeDuration;
        public float chargeDuration;

        public string chargeGrabAnim;
        public float chargeSpeed;

        [ObjectType(typeof(Direction))]
        public FsmEnum directionVar;

        protected CoroutineHandle currentCoroutine;
        protected CoroutineHandle soundCoroutine;
        protected Transform target;
        protected BossChargeHitBox chargeHitBox;
        
        public FsmEvent onGrab;
        public FsmEvent onCheck;
        public FsmEvent onFinished;
        protected GrabberHitbox grabHitBox;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(GrabbableHitBox))]
        public FsmObject grabbedUnit;

        IBossGrab grabData;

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

            chargeHitBox = unit.GetComponentInChildren<BossChargeHitBox>();
            grabHitBox = unit.GetComponentInChildren<GrabberHitbox>();

            // This grab transform is handed to the grabbed unit in Charge.
            grabData = movement.GetComponent<IBossGrab>();
        }

        public override void OnEnter()
        {
            // This is set even when the screen check fails, so the next choice state reads Grab
            // either way.
            previousAttack.Value = Boss1Attack.Grab;

            if (IsAbleToChargeGrab())
            {
                spineAnim.Complete += OnChargeGrabComplete;
                spineAnim.SetAnimation(0, chargeGrabAnim, false);


                currentCoroutine = Timing.RunCoroutine(PreCharge());
            }
            else
            {
                Fsm.Event(onCheck);
            }
        }

        bool IsAbleToChargeGrab()
        {
            // The check passes only for a camera-controller screen x strictly between 0.25 and
            // 0.75; a value of exactly 0.25 or 0.75 fails.
            float positionX = MainCameraController.Instance.GetScreenPositionX(unit.movement.GetPositionX());
            return positionX > 0.25f && positionX < 0.75f;
        }

        protected IEnumerator<float> PreCharge()
        {
            for (float i = 0; i < preChargeDuration; i += Time.deltaTime)
            {
                // Turning on every frame of the wait locks in the player's latest side before the
                // run starts.
                SetFacing(target.position.x- movement.transform.position.x >= 0 ? Direction.Right : Direction.Left);

                yield return Time.deltaTime;
            }
            currentCoroutine = Timing.RunCoroutine(Charge());
            soundCoroutine = Timing.RunCoroutine(StepSound());
        }

        IEnumerator<float> StepSound()
        {
            float[] stepDuration = {0.4f, 0.55f, 0.7f,  0.85f, 1f, 1.15f};
            int durationIndex = 0;
            // The cues fall about 0.1 to 0.85 seconds after the run starts, 0.15 seconds apart, at
            // most one per frame.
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
            for (float i = 0; i < chargeDuration; i += Time.deltaTime)
            {
                movement.OverrideDirection(animation.isFacingRight ? 1 : -1, chargeSpeed);
                GrabbableHitBox grabbable = grabHitBox.GrabbableUnit;
                if (grabbable && grabbable.IsGrabbable())
                {
                    // Unsubscribing first keeps the end of the animation from also sending
                    // onFinished after onGrab; the grabbed hitbox is stored in the FSM variable
                    // for later states.
                    spineAnim.Complete -= OnChargeGrabComplete;
                    grabbedUnit.Value = grabbable;
                    grabHitBox.Grab();
                    grabbable.Grabbed(grabHitBox, grabData.GetGrabTransform());
                    Fsm.Event(onGrab);
                    yield break;
                }
                yield return Timing.DeltaTime;
            }
            // This is reached only when nothing was grabbed; the state then stays until the
            // animation completes.
            movement.SetDirection(Direction.NONE);
        }

        protected void OnChargeGrabComplete(Spine.TrackEntry trackEntry)
        {
            if (trackEntry.Animation.Name == chargeGrabAnim)
            {
                spineAnim.Complete -= OnChargeGrabComplete;

                Fsm.Event(onFinished);
            }
        }

        public override void OnExit()
        {
            Timing.KillCoroutines(currentCoroutine);
            Timing.KillCoroutines(soundCoroutine);
            // This state starts no charge attack, so none is ended here.
            spineAnim.Complete -= OnChargeGrabComplete;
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
