/*
 * Makes a single roll decision each time the state is entered. After rollCountdown seconds it
 * sends onRoll with probability rollChance; otherwise it does nothing more until the state is
 * entered again.
 */
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class RollCheckAction : CharacterFsmStateAction
	{
		public FsmEvent onRoll;

		public FsmFloat rollCountdown;
		public FsmFloat rollChance;

		private CoroutineHandle currentCoroutine;

		public override void OnEnter ()
		{
			currentCoroutine = Timing.RunCoroutine (RollCheck ());
		}

		IEnumerator<float> RollCheck ()
		{
			yield return Timing.WaitForSeconds (rollCountdown.Value);

			// rollChance is a fraction from 0 to 1, so 0.25 gives about a one-in-four chance.
			if (UnityEngine.Random.Range (0f, 1f) < rollChance.Value) {
				Fsm.Event (onRoll);
			}
		}

		public override void OnExit ()
		{
			Timing.KillCoroutines (currentCoroutine);
		}
	}
}
