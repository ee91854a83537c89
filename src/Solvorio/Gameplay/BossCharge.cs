/*
 * Runs a boss charge as a PlayMaker state: a wind-up animation during which the boss turns toward
 * the player each frame, then a looping run in its facing direction until the charge hitbox
 * reports a crash. The end of the wind-up animation, caught through the Spine Complete event,
 * stops the turning coroutine and starts the run, so currentCoroutine holds first one and then the
 * other. After a crash the state drops a pickup, ends the attack and sends onCrashed.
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
    public class BossCharge : CharacterFsmStateAction
    {
        /// <summary>
        /// Both previous-attack variables are set to Charge on entry, so a later choice state sees
        /// this attack whichever boss enum it reads.
        /// </summary>
        [ObjectType(typeof(Boss1Attack))]
        public FsmEnum previousAttack;

        [ObjectType(typeof(Boss2Attack))]
        public FsmEnum previousAttack2;
        public int chargeAttackID;

        public string preAnim;
        public string loopAnim;
        public float chargeSpeed;

        public FsmEvent onCrashed;

        [ObjectType(typeof(Direction))]
        public FsmEnum directionVar;

        protected CoroutineHandle currentCoroutine;
        protected Transform target;
        protected bool isPreCharging;

        protected BossChargeHitBox chargeHitBox;
        /// <summary>
        /// This array holds one entry, so the drop after a crash is always a small health pickup.
        /// </summary>
        Pickable[] pickable = {Pickable.Health_Small};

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
        }

        public override void OnEnter()
        {
            previousAttack.Value = Boss1Attack.Charge;
            previousAttack2.Value = Boss2Attack.Charge;
            // The handler is subscribed before the animation is set, so its completion is not
            // missed; OnStartComplete and OnExit both unsubscribe it.
            spineAnim.Complete += OnStartComplete;
            spineAnim.SetAnimation(0, preAnim, false);
            
            currentCoroutine = Timing.RunCoroutine(PreCharge());
            Timing.RunCoroutine(PreSound());
        }

        protected IEnumerator<float> PreCharge()
        {
            isPreCharging = true;
            
            while (isPreCharging)
            {
                if (movement == null || movement.transform == null)
                {
                    yield break;
                }

                if (target == null)
                {
                    // Awake is run again to fetch the player's transform when it has been lost.
                    Awake();
                }

                // A horizontal gap of zero counts as right.
                SetFacing(target.position.x- movement.transform.position.x >= 0 ? Direction.Right : Direction.Left);

                yield return Time.deltaTime;
            }
        }

        IEnumerator<float> PreSound()
        {
            // The counter starts at 0.3, so the three cues sound about 0.15, 0.55 and 0.95 seconds
            // after entry, at most one per frame; the coroutine stops after the third cue or once
            // the counter reaches 2.2.
            float[] stepDuration = {0.45f, 0.85f, 1.25f};
            int durationIndex = 0;
            for (var i = 0.3f; i < 2.2f; i += Time.deltaTime)
            {
                if (stepDuration[durationIndex] < i)
                {
                    AudioController.Play("bossReady");
                    if (++durationIndex >= stepDuration.Length)
                    {
                        yield break;
                    }
                }
                yield return Timing.DeltaTime;
            }
        }

        protected void OnStartComplete(Spine.TrackEntry track)
        {
            // Completions of any other animation are ignored.
            if (track.Animation.Name == preAnim)
            {
                spineAnim.Complete -= OnStartComplete;

                // Clearing the flag ends the PreCharge loop on its next frame, so the run keeps
                // the facing the wind-up left.
                isPreCharging = false;
                
                spineAnim.SetAnimation(0, loopAnim, true);
                currentCoroutine = Timing.RunCoroutine(OnLoop());
            }
        }

        protected virtual IEnumerator<float> OnLoop()
        {
            unit.attack.PerformChargeAttack(attackInfoHolder.groundAttacks[chargeAttackID]);

            yield return Timing.DeltaTime;
            yield return Timing.DeltaTime;

            // The run's direction comes from the current facing and is applied every frame at
            // chargeSpeed until the crash.
            while (!IsCrashed())
            {
                movement.OverrideDirection(animation.isFacingRight ? 1 : -1, chargeSpeed);
                yield return Timing.DeltaTime;
            }

            PickableSpawner.SpawnPickable(pickable[Random.Range(0, pickable.Length)], GetSpawnPosition());

            unit.attack.DoneChargeAttack(attackInfoHolder.groundAttacks[chargeAttackID]);
            Fsm.Event(onCrashed);
        }

        Vector3 GetSpawnPosition()
        {
            // Random.Range is used here with int arguments, so x is a whole number from -43 to 42,
            // and y is fixed at 18.
            return new Vector3(Random.Range(-43, 43), 18, 0);
        }

        protected bool IsCrashed()
        {
            return chargeHitBox.IsCrashed;
        }

        public override void OnExit()
        {
            Timing.KillCoroutines(currentCoroutine);
            spineAnim.Complete -= OnStartComplete;
            // This runs on every exit, including after OnLoop has already called it on a crash.
            unit.attack.DoneChargeAttack(attackInfoHolder.groundAttacks[chargeAttackID]);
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
