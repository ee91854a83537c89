/*
 * Moves the boss to one random point inside the box spanned by targetMin and targetMax, then plays
 * loopAnim once and fires onPosition when it completes. OnEnter starts PreCharge. PreCharge picks
 * the point, then steers toward it with a speed ramping up over two seconds until within
 * targetTreshold. It then starts Charge, which only idles until OnExit clears isCharging. During
 * the move the facing follows the player's side. previousDirection, shared by both SetFacing
 * overloads, keeps the forward or backward animation from restarting each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Solvorio.Utility.Utility;
using DG.Tweening;
using HutongGames.PlayMaker;
using MovementEffects;
using Spine;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;

namespace Solvorio.Gameplay
{
	[ActionCategory("Boss")]
	public class BossHorizontalPosition : CharacterFsmStateAction
	{
		public string			 			preAnim;
		public string			 			loopAnim;
		public float			 			chargeSpeed;
		public FsmEvent			 			onPosition;
		[ObjectType(typeof(Direction))]
		public FsmEnum						directionVar;
	
		/// <summary>
		/// Reset to NONE on entry, so the first SetFacing call always chooses an animation.
		/// </summary>
		private Direction 					previousDirection 	= Direction.NONE;
		protected CoroutineHandle 			currentCoroutine 	= default(CoroutineHandle);
		public UnityEngine.Vector3			targetMin;
		public UnityEngine.Vector3			targetMax;
		public float 						targetTreshold;

		protected Transform			 		target;
	
		private bool				 		isCharging;
		/// <summary>
		/// Speed captured at the start of PreCharge and restored on arrival and in OnExit.
		/// </summary>
		private float				 		maxspeed;
		protected AttackInfoHolder			attackInfoHolder
		{
			get { return unit.attackInfoHolder; }
		}

		protected Spine.AnimationState spineAnim
		{
			get { return unit.characterAnim.skeletonAnimation.state; }
		}

		public override void Awake()
		{
			base.Awake();
			target = Player.Instance.transform;
		}
		public override void OnEnter()
		{
			movement.OverrideJump(Vector3.zero);
			previousDirection = Direction.NONE;
			currentCoroutine = Timing.RunCoroutine(PreCharge());
		}
		protected IEnumerator<float> PreCharge()
		{
			// Each axis is drawn separately from the float Range, which includes both ends;
			// targetMin.x 0 and targetMax.x 4 can give any x from 0 to 4. The point stays fixed
			// for the whole move.
			Vector3 targetPosition = new Vector3(UnityEngine.Random.Range(targetMin.x, targetMax.x),
			UnityEngine.Random.Range(targetMin.y, targetMax.y),
			UnityEngine.Random.Range(targetMin.z, targetMax.z));
			// Points from the chosen point to the boss. Because the goal does not move, only the
			// boss's own motion shortens it.
			Vector3 fromGoal = unit.transform.position - targetPosition;
			float time = 0.0f;
			maxspeed = movement.GetSpeed();

			while(fromGoal.sqrMagnitude > targetTreshold * targetTreshold)
			{
				// Unit vector from the boss toward the point. For fromGoal (1, 0), z is 270,
				// minus 90 gives 180, so the move is (-1, 0).
				float angle = Quaternion.FromToRotation(Vector3.up, fromGoal).eulerAngles.z - 90.0f;
				float speedX = Mathf.Cos(angle * Mathf.Deg2Rad);
				float speedY = Mathf.Sin(angle * Mathf.Deg2Rad);

				// With maxspeed 6, at time 1 the speed is 0.5 * 6 = 3, and from two seconds on it
				// stays at 6.
				if (time < 2.0f)
				{
					movement.SetSpeed(((time / 2.0f) * maxspeed));
				}
				else
				{
					movement.SetSpeed(maxspeed);
				}

				movement.OverrideDirection(speedX, speedY);
				SetFacing(target.position.x < movement.transform.position.x ? Direction.LEFT : Direction.RIGHT, speedX);
				time += Time.deltaTime;

				yield return Time.deltaTime;
				fromGoal = unit.transform.position - targetPosition;
			}
			movement.SetSpeed(maxspeed);
			movement.OverrideDirection(0f, 0f);

			// The handle is replaced so OnExit kills the live coroutine. The handler is attached
			// before the animation starts.
			currentCoroutine = Timing.RunCoroutine(Charge());
			spineAnim.Complete += OnAnimationComplete;
			spineAnim.SetAnimation(0, loopAnim, false);
		}
		/// <summary>
		/// Does no work per frame; it keeps a live handle until OnExit clears isCharging or kills
		/// it.
		/// </summary>
		protected IEnumerator<float> Charge()
		{
			isCharging = true;
			while (isCharging)
			{
				yield return Time.deltaTime;
			}
		}
		protected virtual void OnAnimationComplete(TrackEntry trackEntry)
		{
			// Completions of other animations on the state are ignored.
			if (trackEntry.animation.name != loopAnim) return;
			spineAnim.Complete -= OnAnimationComplete;
			Fsm.Event(onPosition);
		}
		/// <summary>
		/// Restores steering and speed, kills the live coroutine, and drops the handler if loopAnim
		/// never completed.
		/// </summary>
		public override void OnExit()
		{
			isCharging = false;
			movement.OverrideDirection(0f, 0f);
			Timing.KillCoroutines(currentCoroutine);
			spineAnim.Complete -= OnAnimationComplete;
			movement.SetSpeed(maxspeed);
		}
		protected virtual void SetFacing(Direction currentDirection, float speedX)
		{
			if (previousDirection != currentDirection)
			{
				// Forward when the facing side matches the travel direction (right with speedX
				// above 0, left with speedX below 0), otherwise backward. This is checked only
				// when the facing changes.
				if((currentDirection.ToFacingRight() && speedX > 0.0f) || (!currentDirection.ToFacingRight() && speedX < 0.0f))
				{
					spineAnim.SetAnimation(0, preAnim + "_forward", true);
				}
				else
				{
					spineAnim.SetAnimation(0, preAnim + "_backward", true);
				}
				SetFacing(currentDirection);
			}
		}
		/// <summary>
		/// Keeps the FSM variable, the sprite and both hitbox flips on the same side.
		/// </summary>
		protected virtual void SetFacing(Direction currentDirection)
		{
			previousDirection = currentDirection;
			directionVar.Value = currentDirection;
			animation.SetFacing(currentDirection.ToFacingRight());
			unit.hitboxContainer.FlipX = currentDirection.ToFacingRight();
			unit.attackInfoHolder.FlipX = currentDirection.ToFacingRight();
		}
	}
}
