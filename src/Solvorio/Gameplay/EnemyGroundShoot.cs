/*
 * Plays a one-shot shooting animation on track 0 and arms the weapon for exactly that animation's
 * length. The Spine Complete event raises onFinished. A hit cancels the attack animation, stores
 * the damage data and raises onHit. Both listeners are removed on exit.
 */
namespace Solvorio.Gameplay
{
    using HutongGames.PlayMaker;
    using Spine;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyGroundShoot : CharacterFsmStateAction
    {
        public string anim;
        public FsmEvent onFinished, onHit;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        protected Spine.AnimationState spineAnim;
        protected AttackInfoHolder attacks;
        protected float duration;

        public override void Awake()
        {
            base.Awake();
            spineAnim = unit.characterAnim.skeletonAnimation.state;
            attacks = unit.attackInfoHolder;
        }

        public override void OnExit()
        {
            spineAnim.Complete -= OnAnimationComplete;
            health.onHitE -= OnHit;
        }


        public override void OnEnter()
        {
            movement.SetDirection(0);
            SetAnimation();
            // Must follow SetAnimation, which sets duration from the newly started track.
            attacks.ActivateWeapon(duration);
            health.onHitE += OnHit;
        }


        protected void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            unit.attack.CancelAnimation();
            Fsm.Event(onHit);
        }

        protected virtual void SetAnimation()
        {
            // Fills the cached animation state and attack holder if OnEnter runs before Awake has.
            if (spineAnim == null)
            {
                Awake();
            }

            spineAnim.Complete += OnAnimationComplete;
            TrackEntry track = spineAnim.SetAnimation(0, anim, false);
            // The length Spine reports for the animation; it becomes the weapon's active time in
            // OnEnter.
            duration = track.Animation.Duration;
        }

        protected virtual void OnAnimationComplete(TrackEntry trackEntry)
        {
            Fsm.Event(onFinished);
        }
    }
}
