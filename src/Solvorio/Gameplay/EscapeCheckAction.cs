/*
 * Every half second this checks whether the player is close enough to flee from. If so it sends
 * onEscape. Otherwise it starts a fresh copy of itself and stores that copy's handle, so OnExit
 * always kills the latest run.
 */
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class EscapeCheckAction : CharacterFsmStateAction
	{
		public FsmEvent onEscape;

		private CoroutineHandle currentCoroutine;

		private Transform target;

		private IEnemyEscape escapeData;

		public override void Awake ()
		{
			base.Awake ();

			target = Player.Instance.transform;
			escapeData = movement.GetComponent<IEnemyEscape> ();
		}

		public override void OnEnter ()
		{
			StartEscapeCheck ();
		}

		IEnumerator<float> EscapeCheck ()
		{
			yield return Timing.WaitForSeconds (0.5f);
			// A missing movement object ends the checks for good, with no retry.
			if (movement == null || movement.transform == null) {
				yield break;
			}
			if (target == null) {
				Awake ();
			}
			// The vertical test uses the absolute y gap, so the player above or below counts
			// equally.
			if (Mathf.Abs ((target.position - movement.transform.position).y) < escapeData.GetEscapeHeight ()) {
				// Squared distance is compared directly with the escape range, so a range value of
				// 16 means 4 world units.
				if ((target.position - movement.transform.position).sqrMagnitude < escapeData.GetEscapeRange ()) {
					Fsm.Event (onEscape);
					yield break;
				}
			}

			currentCoroutine = Timing.RunCoroutine (EscapeCheck ());
		}

		void StartEscapeCheck ()
		{
			currentCoroutine = Timing.RunCoroutine (EscapeCheck ());
		}

		public override void OnExit ()
		{
			Timing.KillCoroutines (currentCoroutine);
		}
	}
}
