/*
 * Waits until the player comes into view and then sends onPatrol. Units with an escape component
 * use its height and vision range; all other units use the patrol values. The check runs before
 * the first wait. Each later wait lasts countdownTime, plus offsetTime on about half of the waits.
 */
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class PatrolCheckAction : CharacterFsmStateAction
	{
		public FsmEvent onPatrol;

		public FsmFloat countdownTime;
		public FsmFloat offsetTime;

		private CoroutineHandle currentCoroutine;

		protected IEnemyPatrol patrolData;
		protected IEnemyEscape escapeData;

		private bool isEscape;

		private Transform target;

		public override void Awake ()
		{
			base.Awake ();

			target = Player.Instance.transform;
			patrolData = movement.GetComponent<IEnemyPatrol> ();
			escapeData = movement.GetComponent<IEnemyEscape>();
		}

		public override void OnEnter ()
		{
			// The choice between escape and patrol values is fixed on entry from whether an escape
			// component was found.
			isEscape = escapeData != null;
			StartPatrolCountdown ();
		}

		IEnumerator<float> PatrolCountdown ()
		{
			if (movement == null || movement.transform == null) {
				yield break;
			}
			if (target == null) {
				Awake ();
			}
			while (true) {
				if (!isEscape) {
					// Both tests are inclusive, and vision range is compared with squared
					// distance, so a value of 25 reaches 5 units.
					if (Mathf.Abs ((target.position - movement.transform.position).y) <= patrolData.GetChaseHeight ())
						if ((target.position - movement.transform.position).sqrMagnitude <= patrolData.GetVisionRange ())
							break;
				}
				if (isEscape) {
					if (Mathf.Abs ((target.position - movement.transform.position).y) <= escapeData.GetEscapeHeight ())
						if ((target.position - movement.transform.position).sqrMagnitude <= escapeData.GetVisionRange ())
							break;
				}
				// Random.Range(0, 2) with ints gives 0 or 1: with a countdown of 1 and an offset
				// of 0.5, each wait is 1 or 1.5 seconds.
				yield return Timing.WaitForSeconds (countdownTime.Value + Random.Range (0, 2) * offsetTime.Value);
				// The guards run again after each wait because the enemy or player may be
				// destroyed during it.
				if (movement == null || movement.transform == null) {
					yield break;
				}
				if (target == null) {
					Awake ();
				}
			}
			Fsm.Event (onPatrol);

		}

		void StartPatrolCountdown ()
		{
			currentCoroutine = Timing.RunCoroutine (PatrolCountdown ());
		}

		public override void OnExit ()
		{
			Timing.KillCoroutines (currentCoroutine);
		}
	}
}
