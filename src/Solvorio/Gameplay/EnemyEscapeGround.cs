/*
 * Drives a ground enemy fleeing the player. Each frame it walks in its facing direction, while an
 * Escape coroutine reads the nearest A* platformer grid node to jump or turn at ledges, go idle at
 * random or report being airborne. A CheckEscape coroutine turns the enemy away from the player
 * every 2 seconds, and clears isEscaping once the player is out of escape range, after which
 * Escape raises onPatrol. Tuning comes from an IEnemyEscape component. Hits raise onHit with the
 * damage stored, and exit kills both coroutines and stops movement.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using MovementEffects;
using UnityEngine;

namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class EnemyEscapeGround : CharacterFsmStateAction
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
        protected IEnemyEscape escapeData;

        protected bool isEscaping;

        public override void Awake()
        {
            base.Awake();
            target = Player.Instance.transform;
            escapeData = movement.GetComponent<IEnemyEscape>();
        }

        public override void OnEnter()
        {
            health.onHitE += OnHit;
            StartEscape();
            checkCoroutine = Timing.RunCoroutine(CheckEscape());
            animation.SetAnimation(anim, true);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            movement.SetDirection(animation.isFacingRight ? 1 : -1);
        }

        protected IEnumerator<float> CheckEscape()
        {
            if (movement == null || movement.transform == null)
                yield break;

            if (target == null)
                Awake();

            // Escaping ends only when the vertical gap is under GetEscapeHeight and the squared
            // distance exceeds GetEscapeRange. For example, a range of 100 releases the enemy
            // beyond 10 units.
            if (Mathf.Abs((target.position - movement.transform.position).y) < escapeData.GetEscapeHeight())
                if ((target.position - movement.transform.position).sqrMagnitude > escapeData.GetEscapeRange())
                {
                    isEscaping = false;
                    yield break;
                }
            // Facing is set opposite to the player: a negative x difference means the player is to
            // the left, so the enemy turns right.
            float direction = (target.position - movement.transform.position).x;
            if (!animation.isFacingRight && direction < 0)
            {
                SetFacing(true);
            }
            else if (animation.isFacingRight && direction > 0)
            {
                SetFacing(false);
            }

            yield return MovementEffects.Timing.WaitForSeconds(2f);
            if (!isEscaping)
                yield break;
            // Each round replaces checkCoroutine, so OnExit stops the round that is waiting.
            checkCoroutine = Timing.RunCoroutine(CheckEscape());
        }

        protected virtual IEnumerator<float> Escape()
        {
            isEscaping = true;

            while (isEscaping)
            {
                if (!unit.movement.IsGrounded)
                {
                    Fsm.Event(onNotGrounded);
                    yield break;
                }

                // This is checked every frame, so GetIdleChance is a percentage per frame.
                if (Random.Range(0, 100) < escapeData.GetIdleChance())
                {
                    Fsm.Event(onIdle);
                    yield break;
                }
                PlatformerGridNode pn = (PlatformerGridNode)AstarPath.active.GetNearest(movement.transform.position).node;
                // Only a ledge on the facing side matters. The enemy jumps off if the node is
                // marked both jump and jumpable, and otherwise turns back from the edge.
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

            if (isEscaping == false)
            {
                Fsm.Event(onPatrol);
            }
        }

        protected void StartEscape()
        {
            currentCoroutine = Timing.RunCoroutine(Escape());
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
        /// Unlike the chase action, this leaves directionVar untouched and flips only the
        /// animation, the hitboxes and the attack boxes.
        /// </summary>
        protected void SetFacing(bool isRight)
        {
            animation.SetFacing(isRight);
            unit.hitboxContainer.FlipX = isRight;
            unit.attackInfoHolder.FlipX = isRight;
        }
    }
}
