/*
 * Holds an enemy in a looping animation after an attack. On entry it writes the delay from the
 * unit's IEnemyAttack component into the actionTime FSM variable. This action never finishes by
 * itself; its only exit is onHit, raised with the damage data stored when the unit is hit.
 */
namespace Solvorio.Gameplay
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyPostAttack : CharacterFsmStateAction
    {
        public AnimationNames anim;
        public FsmEvent onHit;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        public FsmFloat actionTime;

        protected IEnemyAttack attackData;

        public override void Awake()
        {
            base.Awake();
            attackData = movement.GetComponent<IEnemyAttack>();
        }

        public override void OnEnter()
        {
            actionTime.Value = attackData.GetPostAttackDelay();
            health.onHitE += OnHit;
            animation.SetAnimation(anim, true);
        }

        public override void OnExit()
        {
            health.onHitE -= OnHit;
        }

        protected void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            Fsm.Event(onHit);
        }
    }
}
