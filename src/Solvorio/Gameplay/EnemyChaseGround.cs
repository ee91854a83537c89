/*
 * Drives a ground enemy chasing the player. Each frame it walks in its facing direction, while a
 * per-frame Chase coroutine reads the nearest A* platformer grid node to decide when to jump, turn
 * at a ledge, go idle or report being airborne. A separate CheckChase coroutine turns the enemy
 * toward the player every 5 seconds, and clears isChasing once the player leaves chase range,
 * which makes Chase raise onPatrol. Chase and jump tuning comes from an IEnemyPatrol component.
 * Hits are forwarded as onHit with the damage stored, and exit kills both coroutines and stops
 * movement.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using MovementEffects;
using UnityEngine;

namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class EnemyChaseGround : CharacterFsmStateAction
    {
        public AnimationNames anim;

        [RequiredField]
        public FsmOwnerDefault gameObject;
        
        [ObjectType(typeof(Direction))]
        public FsmEnum directionVar;
        
        [UIHint(UIHint.Variable), ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        public FsmEvent onHit;
        public FsmEvent onPatrol;
        public FsmEvent onJump;
        public FsmEvent onNotGrounded;
        public FsmEvent onIdle;

        protected CoroutineHandle currentCoroutine;
        protected CoroutineHandle checkCoroutine;
        protected Transform target;
        protected IEnemyPatrol patrolData;

        /// <summary>
        /// Chase sets this when it starts, and only CheckChase clears it. Chase loops while it is
        /// true and raises onPatrol once it turns false.
        /// </summary>
        protected bool isChasing;

        public override void Awake()
        {
            base.Awake();
            target = Player.Instance.transform;
            patrolData = movement.GetComponent<IEnemyPatrol>();
        }

        public override void OnEnter()
        {
            health.onHitE += OnHit;
            StartChase();
            checkCoroutine = Timing.RunCoroutine(CheckChase());
            animation.SetAnimation(anim, true);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            movement.SetDirection(animation.isFacingRight ? 1 : -1);
        }

        protected IEnumerator<float> CheckChase()
        {
            if (movement == null || movement.transform == null)
                yield break;

            if (target == null)
                Awake();

            // The chase ends only when the vertical gap is under GetChaseHeight and the squared
            // distance exceeds GetChaseRange. A player far above or below keeps the chase going.
            if (Mathf.Abs((target.position - movement.transform.position).y) < patrolData.GetChaseHeight())
                if ((target.position - movement.transform.position).sqrMagnitude > patrolData.GetChaseRange())
                {
                    isChasing = false;
                    yield break;
                }

            float direction = (target.position - movement.transform.position).x;
            if (animation.isFacingRight && direction < 0)
            {
                SetFacing(false);
            }
            else if (!animation.isFacingRight && direction > 0)
            {
                SetFacing(true);
            }

            yield return MovementEffects.Timing.WaitForSeconds(5f);
            if (!isChasing)
                yield break;
            // Each round schedules the next one and replaces checkCoroutine, so OnExit kills
            // whichever round is currently waiting.
            checkCoroutine = Timing.RunCoroutine(CheckChase());
        }

        protected virtual IEnumerator<float> Chase()
        {
            isChasing = true;

            while (isChasing)
            {

                if (movement == null || movement.transform == null)
                    yield break;

                if (target == null)
                    Awake();

                if (!unit.movement.IsGrounded)
                {
                    Fsm.Event(onNotGrounded);
                    yield break;
                }

                // This runs every frame, so GetIdleChance is a per-frame percentage: a value of 1
                // gives about a 1 in 100 chance each frame.
                if (Random.Range(0, 100) < patrolData.GetIdleChance())
                {
                    Fsm.Event(onIdle);
                    yield break;
                }
                PlatformerGridNode pn = (PlatformerGridNode)AstarPath.active.GetNearest(movement.transform.position).node;

                if (Mathf.Abs((target.position - movement.transform.position).y) > patrolData.GetJumpMinimumDifference())
                {
                    // The roll is out of 200 rather than 100, so a jump chance of 10 is a 5
                    // percent chance per frame, and it applies only on nodes marked jumpable.
                    if (Random.Range(0, 200) < patrolData.GetJumpChance() && pn.isJumpable)
                    {
                        Fsm.Event(onJump);
                        yield break;
                    }
                }

                // A ledge counts only on the side the enemy is facing. The enemy jumps there if
                // the node allows it, and otherwise turns away from the edge.
                if ((!animation.isFacingRight && pn.isEdgeLeft) || (animation.isFacingRight && pn.isEdgeRight))
                {
                    if (pn.isJump)
                    {
                        if (pn.isJumpable)
                        {
                            Fsm.Event(onJump);
                            yield break;
                        }
                    }

                    if (pn.isEdgeLeft)
                    {
                        SetFacing(true);
                    }
                    else if (pn.isEdgeRight)
                    {
                        SetFacing(false);
                    }
                }

                yield return Timing.DeltaTime;
            }

            if (isChasing == false)
            {
                Fsm.Event(onPatrol);
            }
        }

        protected virtual void StartChase()
        {
            currentCoroutine = Timing.RunCoroutine(Chase());
        }

        public override void OnExit()
        {
            health.onHitE -= OnHit;
            Timing.KillCoroutines(currentCoroutine);
            Timing.KillCoroutines(checkCoroutine);
            movement.SetDirection(Direction.NONE);
        }

        protected void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            Fsm.Event(onHit);
        }

        /// <summary>
        /// Keeps the shared direction variable, the animation, the hitboxes and the attack boxes
        /// all facing the same way.
        /// </summary>
        protected void SetFacing(bool isRight)
        {
            directionVar.Value = isRight ? Direction.RIGHT : Direction.LEFT;
            animation.SetFacing(isRight);
            unit.hitboxContainer.FlipX = isRight;
            unit.attackInfoHolder.FlipX = isRight;
        }
    }
}
