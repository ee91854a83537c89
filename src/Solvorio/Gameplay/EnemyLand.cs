/*
 * Plays a one-shot landing animation while the enemy stands still, then raises onFinished when
 * Spine reports it complete. Each update raises onNotGrounded if the unit has left the ground, and
 * a hit stores the damage data and raises onHit. Leaving the state by any route makes the grab
 * hitbox grabbable again, undoing what the fall and jump states set on entry.
 */
namespace Solvorio.Gameplay
{
    using DG.Tweening;
    using HutongGames.PlayMaker;
    using Spine;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyLand : CharacterFsmStateAction
    {
        public string anim;

        public FsmEvent onHit, onNotGrounded, onFinished;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        protected GrabbableHitBox hitbox;
        protected Spine.AnimationState spineAnim { get { return unit.characterAnim.skeletonAnimation.state; } }

        public override void Awake()
        {
            base.Awake();
            hitbox = unit.health.GetComponent<GrabbableHitBox>();
        }

        public override void OnEnter()
        {
            health.onHitE += OnHit;
            // Subscribed before the animation starts so its completion is not missed. OnExit
            // removes it because every entry adds the handler again.
            spineAnim.Complete += OnLandComplete;
            spineAnim.SetAnimation(0, anim, false);
            movement.SetDirection(Direction.NONE);
        }

        public override void OnExit()
        {
            if (hitbox != null)
            {
                hitbox.isGrabbable = true;
            }
            health.onHitE -= OnHit;
            spineAnim.Complete -= OnLandComplete;
        }

        protected void OnLandComplete(Spine.TrackEntry track)
        {
            Fsm.Event(onFinished);
        }

        public override void OnUpdate()
        {
            CheckMovement();
        }

        protected void CheckMovement()
        {
            if (!unit.movement.IsGrounded)
            {
                Fsm.Event(onNotGrounded);
            }
        }

        protected void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            Fsm.Event(onHit);
        }
    }
}
