/*
 * Holds an enemy while another unit's grabber has it. On entry it checks that the grabber really
 * is grabbing. If so it plays the grabbed pose, stops moving, faces the grabber and listens for
 * hits and for release; otherwise it leaves at once through onNoGrabber. Each update, if the
 * grabber's unit leaves the ground, both sides are released and the same onNoGrabber exit is
 * taken.
 */
namespace Solvorio.Gameplay
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyGrabbed : CharacterFsmStateAction
    {
        public AnimationNames anim;
        public FsmEvent onHit, onNoGrabber;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(GrabberHitbox))]
        public FsmObject grabber;

        /// <summary>
        /// Casts the shared FSM object on every read, so the grabber variable must hold a
        /// GrabberHitbox before the state is entered.
        /// </summary>
        public GrabberHitbox Grabber { get { return (GrabberHitbox)grabber.Value; } }

        private GrabbableHitBox grabbable;


        public override void Awake()
        {
            base.Awake();
            grabbable = unit.GetComponentInChildren<GrabbableHitBox>();
        }

        public override void OnEnter()
        {
            if (Grabber.isGrabbing)
            {
                animation.SetAnimation(AnimationNames.grabbed, false);
                movement.SetDirection(0);
                animation.SetFacing(!Grabber.unit.characterAnim.isFacingRight);
                health.onHitE += OnHit;
                Grabber.onReleasedE += OnGrabberReleased;
            }
            else
                Fsm.Event(onNoGrabber);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (!Grabber.unit.movement.IsGrounded)
            {
                Grabber.Release();
                grabbable.Released();
                OnGrabberReleased();
            }
        }

        private void OnGrabberReleased()
        {
            Fsm.Event(onNoGrabber);
        }

        public override void OnExit()
        {
            health.onHitE -= OnHit;
            // Removing handlers that were never added is harmless in C#, so this also runs safely
            // after the onNoGrabber branch of OnEnter.
            Grabber.onReleasedE -= OnGrabberReleased;
        }


        private void OnHit(DamageInfo dmg, Vector3 damagePosition)
        {
            damage.Value = dmg;
            this.damagePosition.Value = damagePosition;
            Fsm.Event(onHit);
        }
    }
}
