/*
 * Resolves a hit taken in the air and does not listen for further hits. After the damage, the time
 * stop and the hit sound, a dead enemy raises onDead. A shielded or unblownable enemy plays the
 * hit animation and finishes at once. Any other enemy is sent to onBlown.
 */
namespace Solvorio.Gameplay
{
    using Physics;
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyHitAir : CharacterFsmStateAction
    {
        public AnimationNames anim;
        public bool isUnblownable;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        public FsmEvent onBlown, onDead;


        IEnemyShield enemyShield;
        public override void Awake()
        {
            base.Awake();
            // Null when the unit has no IEnemyShield component, which ResolveDamage checks.
            enemyShield = movement.GetComponent<IEnemyShield>();
        }


        public override void OnEnter()
        {
            ResolveDamage();
        }


        protected virtual void ResolveDamage()
        {
            DamageInfo dmg = (DamageInfo)damage.Value;

            health.Damage(dmg.damage);
            TimeManager.Instance.TriggerTimeStop(0.2f);
            AudioController.Play("hit");
            if (health.IsDead) Fsm.Event(onDead);
            else if ((enemyShield != null && enemyShield.IsShield()) || isUnblownable)
            {
                Hit();
                Finish();
            }
            else
                Fsm.Event(onBlown);
        }

        protected virtual void Hit()
        {
            movement.SetDirection(0);
            animation.SetAnimation(anim, false);
        }
    }
}
