/*
 * Drives an enemy through a fall. On entry the grab hitbox is made ungrabbable and the fall
 * animation loops. Each update keeps pushing the unit the way it faces until it is grounded, when
 * a land sound plays and onGrounded fires. A hit during the fall stores the damage data in the
 * shared FSM variables, cancels any jump and raises onHit for the hit state to resolve.
 */
namespace Solvorio.Gameplay
{
    using DG.Tweening;
    using HutongGames.PlayMaker;
    using Spine;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyFall : CharacterFsmStateAction
    {
        public string anim;
        public FsmEvent onGrounded;
        public FsmEvent onHit;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        protected GrabbableHitBox hitbox;

        public override void Awake()
        {
            base.Awake();
            // Units without a GrabbableHitBox on the health object get null here, which OnEnter
            // checks before touching it.
            hitbox = unit.health.GetComponent<GrabbableHitBox>();
        }

        public override void OnEnter()
        {
            if (hitbox != null)
            {
                hitbox.isGrabbable = false;
            }

            unit.health.onHitE += OnHit;
            animation.SetAnimation(anim, true);
        }


        public override void OnExit()
        {
            unit.health.onHitE -= OnHit;
        }


        protected virtual void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            movement.CancelJump();
            Fsm.Event(onHit);
        }

        public override void OnUpdate()
        {
            movement.SetDirection(animation.isFacingRight ? 1 : -1);
            SetMovement();
        }


        protected virtual void SetMovement()
        {
            if (movement.IsGrounded)
            {
                AudioController.Play("land");
                Fsm.Event(onGrounded);
            }
        }
    }
}
