/*
 * Runs a boss attack state. On entry it sets the movement direction to 0, plays the named Spine
 * animation once on track 0, and activates the unit's multiple-weapon attack for that animation's
 * length. The Spine completion callback raises onFinished. Leaving the state deactivates all
 * attacks, unsubscribes the callback and writes Spit into previousAttack2.
 */
using Spine;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossShoot : CharacterFsmStateAction
    {
        [ObjectType(typeof(Boss2Attack))]
        public FsmEnum previousAttack2;
        public string anim;
        public FsmEvent onFinished;
        [UIHint(UIHint.Variable), ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;
        
        protected Spine.AnimationState spineAnim { get; private set; }
        protected AttackInfoHolder attacks;
        protected float duration;
        public int hangStrength;
        private int currentHangStrength;

        public override void Awake()
        {
            base.Awake();
            spineAnim = unit.characterAnim.skeletonAnimation.state;
            attacks = unit.attackInfoHolder;
        }

        public override void OnExit()
        {
            previousAttack2.Value = Boss2Attack.Spit;
            attacks.DeactivateAllAttacks();
            spineAnim.Complete -= OnAnimationComplete;
        }

        public override void OnEnter()
        {
            movement.SetDirection(0);

            currentHangStrength = hangStrength;
            // SetAnimation must run before the weapon call, because it fills duration from the
            // animation it has just set.
            SetAnimation();
            attacks.ActivateMultipleWeapon(duration);
        }

        protected virtual void SetAnimation()
        {
            // If the state is entered before spineAnim was cached, Awake is run again so that the
            // subscription below has a state to attach to.
            if (spineAnim == null) Awake();
            spineAnim.Complete += OnAnimationComplete;
            
            spineAnim.SetAnimation(0, anim, false);
            duration = spineAnim.GetCurrent(0).Animation.Duration;
        }

        protected virtual void OnAnimationComplete(TrackEntry trackEntry)
        {
            spineAnim.Complete -= OnAnimationComplete;
            Fsm.Event(onFinished);
        }
    }
}
