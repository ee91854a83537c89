/*
 * Runs one ground attack. The enemy stops, the attack holder's ground attack at the chosen index
 * is performed, and the completion callback raises onFinished. A hit cancels the attack animation,
 * stores the damage data and raises onHit. Leaving the state also cancels the animation and drops
 * the hit listener.
 */
namespace Solvorio.Gameplay
{
    using HutongGames.PlayMaker;
    using Spine;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyGroundAttack : CharacterFsmStateAction
    {

        public int index;
        public FsmEvent onFinished, onHit;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        protected AttackInfoHolder attackInfoHolder { get { return unit.attackInfoHolder; } }

        public override void OnEnter()
        {
            movement.SetDirection(Direction.NONE);
            DetermineIndex();
            unit.attack.PerformAttack(attackInfoHolder.groundAttacks[DetermineIndex()], OnAttackComplete);
            health.onHitE += OnHit;
        }


        public override void OnExit()
        {
            unit.attack.CancelAnimation();
            health.onHitE -= OnHit;
        }


        protected void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            unit.attack.CancelAnimation();
            Fsm.Event(onHit);
        }

        /// <summary>
        /// Always resets index to 0, so the first entry of groundAttacks is used and that list must
        /// not be empty.
        /// </summary>
        protected int DetermineIndex()
        {
            index = 0;
            return index;
        }

        protected void OnAttackComplete() { Fsm.Event(onFinished); }
    }
}
