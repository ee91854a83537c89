/*
 * Each pass waits first and checks after, unlike the patrol check, which tests before its first
 * wait. Only distance is used here, with no height limit. OnExit kills the single running
 * coroutine.
 */
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// After each timed wait, raises onRandomMovement once the player is within vision range
	/// (compared with the squared distance).
	/// </summary>
	[ActionCategory ("Solvorio")]
	public class RandomMovementCheckAction : CharacterFsmStateAction
	{
		public FsmEvent onRandomMovement;

		public FsmFloat countdownTime;
		public FsmFloat offsetTime;

		private CoroutineHandle currentCoroutine;

		protected IEnemyRandomMovement randomMovementData;

		private Transform target;

		public override void Awake ()
		{
			base.Awake ();

			target = Player.Instance.transform;
			// The vision range comes from the movement object's random-movement component.
			randomMovementData = movement.GetComponent<IEnemyRandomMovement> ();
		}

		public override void OnEnter ()
		{
			StartRandomMovementCountdown ();
		}

		IEnumerator<float> RandomMovementCountdown ()
		{
			while (true) {
				// Each wait is countdownTime plus either 0 or 1 times offsetTime: with 2 and 1,
				// that is 2 or 3 seconds.
				yield return Timing.WaitForSeconds (countdownTime.Value + Random.Range (0, 2) * offsetTime.Value);
				// A vision range of 16 covers 4 world units, since squared distance is used.
				if ((target.position - movement.transform.position).sqrMagnitude <= randomMovementData.GetVisionRange ())
					break;
			}
			Fsm.Event (onRandomMovement);

		}

		void StartRandomMovementCountdown ()
		{
			currentCoroutine = Timing.RunCoroutine (RandomMovementCountdown ());
		}

		public override void OnExit ()
		{
			Timing.KillCoroutines (currentCoroutine);
		}
	}
}
