/*
 * On every update while active, sends onReroute when the reroute hitbox reports true and a random
 * roll passes.
 */
using MovementEffects;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class RerouteCheckAction : CharacterFsmStateAction
	{
		public FsmEvent onReroute;

	
		private RerouteHitbox hitbox;

		public override void Awake ()
		{
			base.Awake ();

			hitbox = unit.GetComponentInChildren<RerouteHitbox> ();
		}


		public override void OnUpdate ()
		{
			base.OnUpdate ();

			// A roll of 0 to 99 below 7 gives a 7% chance per frame, so a lasting reroute
			// condition usually fires within a few frames.
			if (UnityEngine.Random.Range (0, 100) < 7 && hitbox.IsReroute ())
				Fsm.Event (onReroute);
		}
	}
}
