/*
 * A ground-attack state that stops the enemy, listens for hits, and runs the first ground attack.
 * It adds "_shield" to the attack's animation while a shield is active. OnAttackComplete is passed
 * as the callback for when the attack finishes.
 */
using UnityEngine;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory ("Solvorio")]
    public class EnemyGroundAttackShield : EnemyGroundAttack
    {
        private IEnemyShield enemyShield;

        public override void Awake ()
        {
            base.Awake ();

            enemyShield = movement.GetComponent<IEnemyShield> ();
        }

        public override void OnEnter ()
        {
            movement.SetDirection (Direction.NONE);
            health.onHitE += OnHit;
            // Only the first entry of groundAttacks is used, so the array needs at least one
            // entry.
            unit.attack.PerformAttack (attackInfoHolder.groundAttacks [0], GetSuffix (), OnAttackComplete);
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
