/*
 * A PlayMaker ground-chase state that picks a "_shield" animation variant whenever the enemy's
 * shield component reports an active shield. Its Chase coroutine checks three things on every
 * frame. If the enemy is no longer grounded it hands off to onNotGrounded. It may randomly drop to
 * onIdle. It turns the enemy around at platform edges found on the A* grid. OnEnter and OnExit
 * pair up: the hit subscription and both coroutines started on entry are removed or killed on
 * exit, and movement is stopped.
 */
using Spine;
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory ("Solvorio")]
    public class EnemyChaseGroundShield : EnemyChaseGround
    {
        private IEnemyShield enemyShield;

        public override void Awake ()
        {
            base.Awake ();

            // The shield component is optional; when it is absent, enemyShield stays null and
            // IsShield reports false, so the plain animation name is used.
            enemyShield = movement.GetComponent<IEnemyShield> ();
        }

        public override void OnEnter ()
        {
            health.onHitE += OnHit;

            StartChase ();
            checkCoroutine = Timing.RunCoroutine (CheckChase ());
            // The animation name is the enum's text plus the suffix; an anim value Run plays
            // Run_shield while shielded and Run otherwise.
            animation.SetAnimation (anim.ToString () + GetSuffix (), true);
        }

        public override void OnExit ()
        {
            health.onHitE -= OnHit;
            Timing.KillCoroutines (currentCoroutine);
            Timing.KillCoroutines (checkCoroutine);
            movement.SetDirection (Direction.NONE);
        }

        string GetSuffix ()
        {
            return IsShield () ? "_shield" : string.Empty;
        }

        #region action

        protected override void StartChase ()
        {
            currentCoroutine = Timing.RunCoroutine (Chase ());
        }

        protected override IEnumerator<float> Chase ()
        {
            isChasing = true;

            while (isChasing) {
                if (!unit.movement.IsGrounded) {
                    Fsm.Event (onNotGrounded);
                    yield break;
                }

                // Random.Range with ints returns 0 to 99, so an idle chance of 5 gives a 5% chance
                // on each frame, not once per chase.
                if (Random.Range (0, 100) < patrolData.GetIdleChance ()) {
                    Fsm.Event (onIdle);
                    yield break;
                }

                PlatformerGridNode pn = (PlatformerGridNode)AstarPath.active.GetNearest (movement.transform.position).node;
                // The enemy turns only when it faces the edge it stands on; an enemy facing away
                // from a left edge keeps walking.
                if ((!animation.isFacingRight && pn.isEdgeLeft) || (animation.isFacingRight && pn.isEdgeRight)) {

                    if (pn.isEdgeLeft)
                        SetFacing (true);
                    else if (pn.isEdgeRight)
                        SetFacing (false);
                }
                yield return Timing.DeltaTime;

            }
            // This is reached only after isChasing is cleared while the loop waits; the early
            // exits above send their own events instead.
            Fsm.Event (onPatrol);
        }

        #endregion

        private bool IsShield ()
        {
            return enemyShield != null ? enemyShield.IsShield () : false;
        }
    }
}
