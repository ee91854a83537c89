/*
 * Moves an enemy in a random straight line for moveTime. On entry it picks a random angle and
 * drives movement along its unit vector. When it is blocked sideways it bounces horizontally.
 * Vertical motion is halted once the enemy rises or sinks too far relative to the player. When the
 * time runs out it sends onFinished, and a hit sends onHit instead. OnExit unsubscribes, kills the
 * coroutine and sets the jump override to zero.
 */
using Spine;
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class EnemyRandomMovement : CharacterFsmStateAction
	{
		public string anim;
		public float moveTime;

		[RequiredField]
		public FsmOwnerDefault gameObject;

		[ObjectType (typeof(Direction))]
		public FsmEnum directionVar;

		[UIHint (UIHint.Variable)]
		[ObjectType (typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;
		public FsmEvent onHit;
		public FsmEvent onFinished;

		private float previousX;
		private float previousY;
		bool xJustReversed;
		/// <summary>
		/// This flag marks that speedY was zeroed on the previous step, so that step's height check
		/// is skipped.
		/// </summary>
		bool yJustStopped;

		protected CoroutineHandle currentCoroutine;

		private Transform target;

		private IEnemyRandomMovement randomMovementData;

		public override void Awake ()
		{
			base.Awake ();

			target = Player.Instance.transform;
			// The height limits come from a component anywhere under the unit, not only on the
			// movement object.
			randomMovementData = unit.GetComponentInChildren<IEnemyRandomMovement> ();
		}

		public override void OnEnter ()
		{
			health.onHitE += OnHit;

			StartRandomMovement ();
			animation.SetAnimation (anim, true);

			// Negative infinity never equals a real position, so the blocked-x test cannot fire on
			// the first step. The coroutine's first step is a yield, so these resets happen before
			// any comparison reads them.
			previousX = Mathf.NegativeInfinity;
			previousY = Mathf.NegativeInfinity;
		}

		protected IEnumerator<float> RandomMovement ()
		{
			yield return Timing.DeltaTime;

			float angle = Random.Range (0f, 360f);
			// The pair is a unit vector: an angle of 90 gives (0, 1) straight up, and an angle of
			// 180 gives (-1, 0) straight left.
			float speedX = Mathf.Cos (angle * Mathf.Deg2Rad);
			float speedY = Mathf.Sin (angle * Mathf.Deg2Rad);

			// The loop ends once the summed Time.deltaTime reaches moveTime.
			for (float i = 0; i < moveTime; i += Time.deltaTime) {
				movement.OverrideDirection (speedX, speedY);
				// An unchanged x means the enemy was blocked, so it reverses. xJustReversed skips the
				// check on the next step so it doesn't flip straight back.
				if (!xJustReversed && previousX == unit.movement.GetPositionX ()) {
					speedX *= -1;
					xJustReversed = true;
				} else
					xJustReversed = false;

				if (!yJustStopped) {
					if (movement == null || movement.transform == null)
						yield break;
					if (target == null)
						Awake ();

					// With a max of 3, an enemy at y=10 and the player at y=6 have a gap of 4, so
					// upward motion stops. Zeroing by multiplication keeps speedY at 0 for the
					// rest of the move, so the check cannot fire again afterwards.
					if (unit.movement.GetPositionY () - target.position.y > randomMovementData.GetMaxHeightDifference () && speedY > 0) {
						speedY *= 0;
						yJustStopped = true;
					} else if (unit.movement.GetPositionY () - target.position.y < randomMovementData.GetMinHeightDifference () && speedY < 0) {
						speedY *= 0;
						yJustStopped = true;
					}
				} else
					yJustStopped = false;

				// The position stored here is what the next step compares against to detect being
				// blocked.
				previousX = unit.movement.GetPositionX ();
				previousY = unit.movement.GetPositionY ();
				yield return Time.fixedDeltaTime;

			

			}
			Fsm.Event (onFinished);
		}

		protected void StartRandomMovement ()
		{
			currentCoroutine = Timing.RunCoroutine (RandomMovement ());
		}

		public override void OnExit ()
		{
			health.onHitE -= OnHit;
			Timing.KillCoroutines (currentCoroutine);

			movement.OverrideJump (Vector3.zero);
		}

		protected void OnHit (DamageInfo dmg, Vector3 damagePosition)
		{
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			Fsm.Event (onHit);

		}
	}
}
