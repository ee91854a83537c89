/*
 * Runs one boss attack state. It selects the weapon at index weaponID, plays that weapon's attack
 * animation once on track 0, and activates the weapon for the animation's length. When
 * triggerMethod is Vertical, Horizontal or Furniture, it also fires the matching trigger on a
 * Boss3Behaviour found under the movement object during Awake. The state raises onFinished when
 * the weapon's own animation completes. Exit deactivates all attacks and drops the callback.
 */
using Spine;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossShootSingle : CharacterFsmStateAction
    {
        public int weaponID;
        public string triggerMethod;
        public FsmEvent onFinished;
        [UIHint(UIHint.Variable), ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;
        
        protected Spine.AnimationState spineAnim { get; private set; }
        protected AttackInfoHolder attacks;
        protected float duration;

        private Boss3Behaviour boss3Behaviour;

        public override void Awake()
        {
            base.Awake();
            spineAnim = unit.characterAnim.skeletonAnimation.state;
            attacks = unit.attackInfoHolder;
            // The Boss3Behaviour lookup runs only for the three trigger names that OnEnter
            // handles. Any other value leaves it null, and OnEnter then calls no trigger.
            if (triggerMethod.Equals("Vertical") || triggerMethod.Equals("Horizontal") || triggerMethod.Equals("Furniture")) {
                boss3Behaviour = movement.GetComponentInChildren<Boss3Behaviour>();
            }
        }

        public override void OnExit()
        {
            attacks.DeactivateAllAttacks();
            spineAnim.Complete -= OnAnimationComplete;
        }

        public override void OnEnter()
        {
            movement.SetDirection(0);

            attacks.SetWeapon(attacks.weapon[weaponID].type);
            
            SetAnimation();
            attacks.ActivateWeapon(duration);

            if (triggerMethod.Equals("Vertical")) {
                boss3Behaviour.TriggerVerticalLaser();
            } else if (triggerMethod.Equals("Horizontal")) {
                boss3Behaviour.TriggerHorizontalLaser();
            } else if (triggerMethod.Equals("Furniture")) {
                boss3Behaviour.TriggerFurniture();
            }
        }

        protected virtual void SetAnimation()
        {
            if (spineAnim == null) Awake();
            spineAnim.Complete += OnAnimationComplete;
            
            spineAnim.SetAnimation(0, attacks.weapon[weaponID].attack.animationName, false);
            duration = spineAnim.GetCurrent(0).Animation.Duration;
        }

        protected virtual void OnAnimationComplete(TrackEntry trackEntry)
        {
            // Completions of other animations on the same Spine state are ignored, so only the end
            // of this weapon's attack finishes the state.
            if (trackEntry.animation.name != attacks.weapon[weaponID].attack.animationName)
                return;

            spineAnim.Complete -= OnAnimationComplete;
            Fsm.Event(onFinished);
        }
    }
}
