/*
 * Makes the boss run toward the player as a PlayMaker state for up to chaseDuration. OnUpdate
 * pushes the boss forward in its facing direction every frame. The Chase coroutine turns it toward
 * the player and ends the state early with onFound once it is close; otherwise onFinished is sent
 * when time runs out.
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
    public class BossChase : CharacterFsmStateAction
    {
        [ObjectType(typeof(Boss1Attack))]
        public FsmEnum previousAttack;



        public string anim;
        public float chaseDuration;
        public float chaseSpeed;
        public FsmEvent onFinished;
        public FsmEvent onFound;


        [ObjectType(typeof(Direction))]
        public FsmEnum directionVar;

        protected CoroutineHandle currentCoroutine;
        protected Transform target;
        protected IBossChase chaseData;

        Spine.AnimationState spineAnim
        {
            get => unit.characterAnim.skeletonAnimation.state;
        }


        public override void Awake()
        {
            base.Awake();
            target = Player.Instance.transform;
            chaseData = movement.GetComponent<IBossChase>();
        }

        public override void OnEnter()
        {
            animation.SetAnimation(anim, true);
            movement.SetDirection(Direction.NONE);
            // This is recorded as Punch so the next BossCheckHeroAction takes its Punch branch.
            previousAttack.Value = Boss1Attack.Punch;

            currentCoroutine = Timing.RunCoroutine(Chase());
        }
        
        public override void OnUpdate()
        {
            base.OnUpdate();
            // Movement is applied here every frame, separately from the turning done in the
            // coroutine.
            movement.OverrideDirection(animation.isFacingRight ? 1 : -1, chaseSpeed);
        }

        protected IEnumerator<float> Chase()
        {
            for (float i = 0; i < chaseDuration; i += Time.deltaTime)
            {

                 float  direction = (target.position - movement.transform.position).x;
                // Turning and the catch test apply only while the vertical gap is under the chase
                // height, so a player far above or below is not tracked.
                if (Mathf.Abs((target.position - movement.transform.position).y) < chaseData.GetChaseHeight())
                {
                    // A horizontal gap of exactly zero leaves the facing as it is.
                    if (animation.isFacingRight && direction < 0)
                    {
                        SetFacing(false);
                    }
                    else if (!animation.isFacingRight && direction > 0)
                    {
                        SetFacing(true);
                    }
                    
                    // The value is compared with the squared distance, so GetChaseMinimalDistance
                    // acts as a squared value: a return of 4 means within 2 units.
                    if ((target.position - movement.transform.position).sqrMagnitude < chaseData.GetChaseMinimalDistance())
                    {
                        Fsm.Event(onFound);
                        yield break;
                    }
                }
                yield return Timing.DeltaTime;
            }

            Fsm.Event(onFinished);
        }

        public override void OnExit()
        {
            Timing.KillCoroutines(currentCoroutine);

            movement.SetDirection(Direction.NONE);
        }

        protected void SetFacing(bool isRight)
        {
            animation.SetFacing(isRight);
            unit.hitboxContainer.FlipX = isRight;
            unit.attackInfoHolder.FlipX = isRight;
        }
    }
}
