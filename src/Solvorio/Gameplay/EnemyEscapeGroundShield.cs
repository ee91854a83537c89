/*
 * A PlayMaker ground-escape state with shield-aware animation. It plays the escape animation with
 * a "_shield" suffix while the optional shield component reports a shield. Its Escape coroutine
 * runs once per frame, leaving for onNotGrounded when airborne and for onIdle at random. While it
 * runs it turns the enemy back at platform edges. OnExit is not overridden here, so cleanup of the
 * hit handler and coroutines is left to the parent class.
 */
using Spine;
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory ("Solvorio")]
    public class EnemyEscapeGroundShield : EnemyEscapeGround
    {
        private IEnemyShield enemyShield;

        public override void Awake ()
        {
            base.Awake ();

            enemyShield = movement.GetComponent<IEnemyShield> ();
        }

        public override void OnEnter ()
        {
            health.onHitE += OnHit;

            StartEscape ();
            checkCoroutine = Timing.RunCoroutine (CheckEscape ());
            animation.SetAnimation (anim.ToString () + GetSuffix (), true);
        }

        protected override IEnumerator<float> Escape ()
        {
            isEscaping = true;

            while (isEscaping) {
                if (!unit.movement.IsGrounded) {
                    Fsm.Event (onNotGrounded);
                    yield break;
                }

                // The roll is 0 to 99 against escapeData's idle chance, unlike the chase state,
                // which reads patrolData; a chance of 10 gives about 10% per frame.
                if (Random.Range (0, 100) < escapeData.GetIdleChance ()) {
                    Fsm.Event (onIdle);
                    yield break;
                }

                PlatformerGridNode pn = (PlatformerGridNode)AstarPath.active.GetNearest (movement.transform.position).node;
                // The enemy turns only when facing the edge it stands on, so an edge behind it is
                // ignored.
                if ((!animation.isFacingRight && pn.isEdgeLeft) || (animation.isFacingRight && pn.isEdgeRight)) {

                    if (pn.isEdgeLeft)
                        SetFacing (true);
                    else if (pn.isEdgeRight)
                        SetFacing (false);
                }
                yield return Timing.DeltaTime;
            }
            // This is reached only when isEscaping is cleared outside this loop; the early exits
            // send their own events.
            Fsm.Event (onPatrol);
        }

        string GetSuffix ()
        {
            return IsShield () ? "_shield" : string.Empty;
        }

        private bool IsShield ()
        {
            return enemyShield != null ? enemyShield.IsShield () : false;
        }
    }
}
