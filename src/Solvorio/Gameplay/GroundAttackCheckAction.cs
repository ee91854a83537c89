/*
 * Checks whether the player is within attack reach, and sends onGroundAttack if so. The first
 * check runs at once on entry and then repeats about every half second. Each repeat starts a new
 * coroutine and stores its handle, so OnExit kills the latest one.
 */
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class GroundAttackCheckAction : CharacterFsmStateAction
	{
		public FsmEvent onGroundAttack;

		private CoroutineHandle currentCoroutine;

		private Transform target;
		private IEnemyAttack enemyAttack;

		public override void Awake ()
		{
			base.Awake ();

			enemyAttack = movement.GetComponent<IEnemyAttack> ();
			target = Player.Instance.transform;
		}

		public override void OnEnter ()
		{
			StartGroundAttackCheck ();
		}

		IEnumerator<float> GroundAttackCheck ()
		{
			// A missing player or movement object ends the checks for good, with no re-fetch.
			if (target == null ||movement== null ||movement.transform == null) {
				yield break;
			}

			if (Mathf.Abs ((target.position - movement.transform.position).y) < enemyAttack.GetAttackHeight ()) {
				// The range is compared against squared distance: a value of 9 means 3 world
				// units.
				if ((target.position - movement.transform.position).sqrMagnitude < enemyAttack.GetAttackRange ()) {
					Fsm.Event (onGroundAttack);
					yield break;
				}
			}
			// The wait is measured by summing Time.deltaTime up to 0.5 seconds.
			for (float i = 0; i < 0.5f; i += Time.deltaTime) {
				yield return Timing.DeltaTime;

			}
			currentCoroutine = Timing.RunCoroutine (GroundAttackCheck ());
		}

		void StartGroundAttackCheck ()
		{
			currentCoroutine = Timing.RunCoroutine (GroundAttackCheck ());
		}

		public override void OnExit ()
		{
			Timing.KillCoroutines (currentCoroutine);
		}
	}
}
