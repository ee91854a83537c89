/*
 * A wind-up state that runs before an enemy attacks. On entry it copies the attack data's
 * pre-attack delay into actionTime, listens for hits and loops the wind-up animation. Each update
 * turns the enemy toward the player. A hit stores the damage and sends onHit. SetFacing keeps the
 * direction variable, the animation, the hitbox container and the attack info holder flipped
 * together.
 */
using Spine;
using UnityEngine;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory ("Solvorio")]
    public class EnemyPreAttack : CharacterFsmStateAction
    {
        public AnimationNames anim;
        public FsmEvent onHit;

        [ObjectType(typeof(Direction))]
        public FsmEnum directionVar;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        public FsmFloat actionTime;

        protected IEnemyAttack attackData;

        protected Transform target;

        public override void Awake ()
        {
            base.Awake ();

            // The player's transform is cached here and re-fetched through Awake when it has been
            // destroyed.
            target = Player.Instance.transform;
            attackData = movement.GetComponent<IEnemyAttack> ();
        }

        public override void OnEnter ()
        {
            // actionTime is only written here; this action does not read it back.
            actionTime.Value = attackData.GetPreAttackDelay ();

            health.onHitE += OnHit;
            animation.SetAnimation (anim, true);
        }

        public override void OnUpdate ()
        {
            // The update skips all work once the enemy's movement object is gone.
            if (movement == null || movement.transform == null)
                return;
            if (target == null)
                Awake ();

            base.OnUpdate ();
            // The facing comes from the sign of the x gap: with the player at x=2 and the enemy at
            // x=5 the gap is -3, so LEFT, and a gap of exactly 0 gives RIGHT.
            SetFacing (((target.position - movement.transform.position).x < 0) ? Direction.LEFT : Direction.RIGHT);
        }

        public override void OnExit ()
        {
            health.onHitE -= OnHit;

        }

        protected void OnHit (DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            Fsm.Event (onHit);

        }

        protected virtual void SetFacing (Direction currentDirection)
        {
            directionVar.Value = currentDirection;
            // All four values take the same direction so sprite, hurt boxes and attack boxes never
            // point opposite ways.
            animation.SetFacing (currentDirection.ToFacingRight ());

            unit.hitboxContainer.FlipX = currentDirection.ToFacingRight ();
            unit.attackInfoHolder.FlipX = currentDirection.ToFacingRight ();
        }
    }
}
