/*
 * Keeps an enemy standing still with a looping idle animation while its own movement update is
 * turned off. It hands over to other states when it is hit or, for non-flying enemies, when it
 * loses the ground. Each update also compares the horizontal distance to the player and hides or
 * shows the skeleton object past 150 units, keeping the current choice in isSlowed.
 */
namespace Solvorio.Gameplay
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyIdle : CharacterFsmStateAction
    {
        /// <summary>
        /// Horizontal distance, in world units, at which the skeleton is hidden or shown again.
        /// </summary>
        protected const float MaxDistance = 150f;
        public AnimationNames anim;
        public FsmEvent onHit, onNotGrounded;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        public bool isFlying;

        protected Transform targetTransform;

        protected bool isSlowed;

        public override void Awake()
        {
            base.Awake();
            targetTransform = Player.Instance.transform;
        }

        public override void OnEnter()
        {
            health.onHitE += OnHit;
            animation.SetAnimation(anim, true);
            movement.SetDirection(Direction.NONE);
            // Paired with OnExit, which turns movement updates back on whatever event ends the
            // state.
            movement.DisableUpdate(true);
        }

        public override void OnExit()
        {
            health.onHitE -= OnHit;
            movement.DisableUpdate(false);
        }

        public override void OnUpdate()
        {
            CheckMovement();
            CheckDistance();
        }

        protected void CheckDistance()
        {
            // Looks the player up again if the reference was lost since Awake.
            if (targetTransform == null)
            {
                targetTransform = Player.Instance.transform;
            }
            // Both tests are strict, so at a distance of exactly 150 the current choice holds.
            // Example: slowed at 160, the enemy stays slowed at 150 and is shown again at 149.
            if (isSlowed)
            {
                //If the enemy is slowed and the player is not far away, remove the slow effect.
                if (Mathf.Abs(movement.transform.position.x - targetTransform.position.x) < MaxDistance)
                {
                    isSlowed = false;
                    animation.skeletonAnimation.gameObject.SetActive(true);
                }
            }
            else
            {
                //If the enemy is not slowed but the player is far away, apply the slow effect.
                if (Mathf.Abs(movement.transform.position.x - targetTransform.position.x) > MaxDistance)
                {
                    isSlowed = true;
                    animation.skeletonAnimation.gameObject.SetActive(false);
                }
            }
        }

        private void CheckMovement()
        {
            if (!isFlying)
            {
                if (!unit.movement.IsGrounded)
                {
                    Fsm.Event(onNotGrounded);
                }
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
