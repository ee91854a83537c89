/*
 * Forwards the unit's death event as onDead, but only while this state is active.
 */
using MovementEffects;
using HutongGames.PlayMaker;
using UnityEngine;
using Solvorio.Physics;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class InstantDeadAction : CharacterFsmStateAction
	{
		public FsmEvent onDead;

		public override void OnEnter ()
		{
			base.OnEnter ();

			unit.health.onDeadE += OnDead;
		}

		public override void OnExit ()
		{
			base.OnExit ();

			unit.health.onDeadE -= OnDead;
		}

		private void OnDead ()
		{
			Fsm.Event (onDead);
		}
		
	}
}
