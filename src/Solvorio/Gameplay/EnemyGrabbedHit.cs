/*
 * Resolves a hit taken while the enemy is held. Damage is applied with a hit sound and a 0.2
 * second time stop. A death or a nonzero blown force raises its event and frees the grabbed
 * hitbox. A plain hit plays the hit animation and tweens the unit away from the hit point,
 * finishing the action when the tween ends.
 */
namespace Solvorio.Gameplay
{
    using Physics;
    using HutongGames.PlayMaker;
    using DG.Tweening;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyGrabbedHit : CharacterFsmStateAction
    {
        public AnimationNames anim;
        public FsmEvent  onBlown,onDead;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        private GrabbableHitBox hitbox;

        public override void Awake()
        {
            base.Awake();
            hitbox = unit.health.GetComponent<GrabbableHitBox>();
        }

        public override void OnEnter()
        {
            ResolveDamage();
        }

        void ResolveDamage()
        {
            DamageInfo dmg = (DamageInfo)damage.Value;

            health.Damage(dmg.damage);
            AudioController.Play("hit");
            TimeManager.Instance.TriggerTimeStop(0.2f);
            if (health.IsDead)
            {
                Fsm.Event(onDead);
                hitbox.Released();
            }
            else
            {
                if (dmg.blownForce == Vector3.zero)
                {
                    Hit();
                }
                else
                {
                    Fsm.Event(onBlown);
                    hitbox.Released();
                }
            }
        }

        void Hit()
        {
            movement.SetDirection(0);
            animation.SetAnimation(anim, false);
            Stagger((DamageInfo)damage.Value);

        }

        void Stagger(DamageInfo damage)
        {
            // Faces the unit toward the hit point and pushes it away from it. Example: at x 10
            // with a hit at x 4, isRightOfHit is true, so the unit faces left; with a
            // staggerPushback of 20 it slides to x 30 over staggerTime.
            bool isRightOfHit = (unit.transform.position.x - damagePosition.Value.x) > 0;
            animation.SetFacing(!isRightOfHit);
            var dir = isRightOfHit ? 1 : -1;

            var xPoint = Owner.transform.position.x;
            xPoint += (dir * damage.staggerPushback);

            Owner.transform.DOMoveX(xPoint, damage.staggerTime).OnComplete(() =>
            {
                Finish();
            });
        }


    }
}
