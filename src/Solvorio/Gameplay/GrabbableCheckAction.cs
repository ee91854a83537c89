/*
 * Turns a grab on the unit's GrabbableHitBox into an FSM event while this state is active. It
 * stores the grabber, cancels any running attack animation, and sends onGrabbed.
 */
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class GrabbableCheckAction : CharacterFsmStateAction
	{
		public FsmEvent onGrabbed;
		[UIHint (UIHint.Variable)]
		[ObjectType (typeof(GrabberHitbox))]
		public FsmObject grabber;

		private GrabbableHitBox hitbox;

		public override void Awake ()
		{
			base.Awake ();

			hitbox = unit.health.GetComponent<GrabbableHitBox> ();
		}

		public override void OnEnter ()
		{
			hitbox.onGrabbedE += OnGrab;
		}

		public override void OnExit ()
		{
			hitbox.onGrabbedE -= OnGrab;

		}

		void OnGrab (GrabberHitbox grabber)
		{
			// The grabber is stored before the event so the next state can read it.
			this.grabber.Value = grabber;

			unit.attack.CancelAnimation ();
			Fsm.Event (onGrabbed);
		}
	}
}
