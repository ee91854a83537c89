/*
 * A falling state for shielded enemies. On entry it turns grabbing off, listens for hits, and
 * plays the fall animation, adding "_shield" while a shield is active. On each update it pushes
 * the enemy toward its facing side and checks for landing. On landing it plays the "land" sound
 * and sends onGrounded. A hit during the fall stores the damage, cancels the jump and sends onHit.
 */
using UnityEngine;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory ("Solvorio")]
    public class EnemyFallShield : EnemyFall
    {
        private IEnemyShield enemyShield;

        public override void Awake ()
        {
            base.Awake ();

            enemyShield = movement.GetComponent<IEnemyShield> ();
        }

        public override void OnEnter ()
        {
            // The grab hitbox is optional, so a unit without one falls normally.
            if (hitbox != null)
                hitbox.isGrabbable = false;

            unit.health.onHitE += OnHit;
            animation.SetAnimation (anim + GetSuffix (), true);
        }

        public override void OnExit ()
        {
            unit.health.onHitE -= OnHit;
        }

        protected override void OnHit (DamageInfo dmg, Vector3 damagePosition)
        {
            // The damage info and position are written before the event so the next state can read
            // them from the FSM variables.
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            movement.CancelJump ();
            Fsm.Event (onHit);
        }

        string GetSuffix ()
        {
            return IsShield () ? "_shield" : string.Empty;
        }

        private bool IsShield ()
        {
            return enemyShield != null ? enemyShield.IsShield () : false;
        }

        public override void OnUpdate ()
        {
            // Direction is re-applied every frame as +1 or -1, so horizontal drift follows any
            // facing change during the fall.
            movement.SetDirection (animation.isFacingRight ? 1 : -1);
            SetMovement ();
        }

        protected override void SetMovement ()
        {
            if (movement.IsGrounded) {
                AudioController.Play ("land");
                Fsm.Event (onGrounded);
            }
        }
    }
}
