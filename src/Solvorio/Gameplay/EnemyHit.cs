/*
 * Base hit state for enemies. OnEnter applies the stored damage, plays the damage sound or the
 * generic hit sound, and triggers a 0.2 second time stop. It then raises onDead, raises onBlown
 * when the damage carries a blown force, or plays the hit animation and staggers. Further hits
 * while in this state take the same path but skip the stagger, so the tween begun on entry still
 * ends the state.
 */
namespace Solvorio.Gameplay
{
    using Physics;
    using DG.Tweening;
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyHit : CharacterFsmStateAction
    {
        public AnimationNames anim;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        public FsmEvent onBlown, onDead;

        public override void OnEnter()
        {
            health.onHitE += OnHit;
            ResolveDamage(true);
        }


        public override void OnExit()
        {
            health.onHitE -= OnHit;
        }

        protected virtual void ResolveDamage(bool isEnter)
        {
            DamageInfo dmg = (DamageInfo)damage.Value;

            health.Damage(dmg.damage);
            TimeManager.Instance.TriggerTimeStop(0.2f);
            // An empty damageSound falls back to the generic hit clip.
            if (dmg.damageSound == string.Empty)
                AudioController.Play("hit");
            else
                AudioController.Play(dmg.damageSound);
            if (health.IsDead) Fsm.Event(onDead);
            else
            {
                if (dmg.blownForce == Vector3.zero)
                {
                    Hit(isEnter);
                }
                else
                    Fsm.Event(onBlown);
            }
        }

        protected virtual void Hit(bool isEnter)
        {
            movement.SetDirection(0);
            animation.SetAnimation(anim, false);
            if (isEnter)
                Stagger((DamageInfo)damage.Value);
        }

        protected virtual void Stagger(DamageInfo damage)
        {
            int dir;
            // Pushback is away from the hit point, while facing is set against the attacker's
            // facing. Example: a unit at x 10 hit from x 4 gets dir 1, so with a staggerPushback
            // of 20 it moves to x 30.
            bool isRightOfHit = (unit.transform.position.x - damagePosition.Value.x) > 0;
            dir = isRightOfHit ? 1 : -1;
            animation.SetFacing(!damage.character.isFacingRight);
            unit.hitboxContainer.FlipX = !damage.character.isFacingRight;
            unit.attackInfoHolder.FlipX = !damage.character.isFacingRight;
            var xPoint = Owner.transform.position.x;
            xPoint += (dir * damage.staggerPushback);

            Owner.transform.DOMoveX(xPoint, damage.staggerTime).OnComplete(() =>
            {
                Finish();
            });
        }

        protected virtual void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            ResolveDamage(false);
        }
    }
}
