/*
 * Plays a named sound after audioDelay seconds. isKillOnExit decides whether leaving the state
 * first cancels the pending sound.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class PlaySoundAction : CharacterFsmStateAction
	{
		public string audioName;
		public float audioDelay;
		public bool isKillOnExit;

		private CoroutineHandle currentCoroutine;

		public override void Awake ()
		{
			base.Awake ();
		}

		public override void OnEnter ()
		{
			currentCoroutine = Timing.RunCoroutine (PlaySound ());
		}

		IEnumerator<float> PlaySound ()
		{	
			// With a delay of 0 the loop body never runs, so the sound plays on the first step.
			for (float i = 0; i < audioDelay; i += Time.deltaTime)
				yield return Timing.DeltaTime;

			AudioController.Play (audioName);
		}

		public override void OnExit ()
		{
			// When this flag is false the coroutine outlives the state, so the sound still plays
			// after the state is left.
			if (isKillOnExit)
				Timing.KillCoroutines (currentCoroutine);
		}
	}
}
