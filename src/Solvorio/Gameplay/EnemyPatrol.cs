/*
 * Runs a two-second patrol as a coroutine. After one frame it picks LEFT or UP at random and faces
 * that way. On each step it leaves through onNotGrounded if the unit is off the ground, and it
 * turns at platform edges found on the pathfinding grid node nearest the unit. When the timer runs
 * out it raises onFinished. OnExit kills the coroutine, and a hit stores the damage data and
 * raises onHit.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;

namespace Solvorio.Gameplay
{
    using HutongGames.PlayMaker;

    [ActionCategory("Solvorio")]
    public class EnemyPatrol : CharacterFsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [ObjectType(typeof(Direction))]
        public FsmEnum directionVar;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        public FsmEvent onHit, onFinished, onNotGrounded;

        protected CoroutineHandle currentCoroutine;


        public override void OnEnter()
        {
            health.onHitE += OnHit;
            StartPatrol();
        }

        protected IEnumerator<float> Patrol()
        {
            yield return Timing.DeltaTime;
            Direction currentDirection = Random.Range(0, 2) == 1 ? Direction.LEFT : Direction.UP;
            SetFacing(currentDirection);
            for (float timer = 0f; timer < 2f; timer += Time.deltaTime)
            {
                if (!unit.movement.IsGrounded)
                {
                    Fsm.Event(onNotGrounded);
                    yield break;
                }
                // The explicit cast requires the nearest node to be a PlatformerGridNode. A node
                // on a left edge sets UP and one on a right edge sets LEFT, and the facing is
                // reapplied on every step while the unit stays on an edge node.
                var pn = (PlatformerGridNode)AstarPath.active.GetNearest(movement.transform.position).node;
                if (pn.isEdgeLeft || pn.isEdgeRight)
                {
                    if (pn.isEdgeLeft)
                    {
                        currentDirection = Direction.UP;
                    }
                    else if (pn.isEdgeRight)
                    {
                        currentDirection = Direction.LEFT;
                    }
                    SetFacing(currentDirection);
                }
                yield return Timing.DeltaTime;
            }
            Fsm.Event(onFinished);
        }

        protected void StartPatrol()
        {
            currentCoroutine = Timing.RunCoroutine(Patrol());
        }

        public override void OnExit()
        {
            health.onHitE -= OnHit;
            Timing.KillCoroutines(currentCoroutine);
        }

        protected void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            Fsm.Event(onHit);
        }

        protected virtual void SetFacing(Direction currentDirection)
        {
            // Writes the direction to the FSM enum and flips the animation, the hitboxes and the
            // attack holder together, so all of them stay aligned.
            directionVar.Value = currentDirection;
            animation.SetFacing(currentDirection.ToFacingRight());
            unit.hitboxContainer.FlipX = currentDirection.ToFacingRight();
            unit.attackInfoHolder.FlipX = currentDirection.ToFacingRight();
        }
    }
}
