/*
 * Moves the boss toward a point offset from the player, then plays loopAnim once and fires
 * onPosition when it completes. OnEnter starts PreCharge. PreCharge steers every frame with a
 * speed that ramps up over two seconds, until the boss is within targetTreshold of the goal. It
 * then hands over to Charge, which keeps the boss facing the player until OnExit clears
 * isCharging. previousDirection is shared by both SetFacing overloads, so the forward or backward
 * animation is set only when the facing side changes, not every frame.
 */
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
	public class BossExplodePosition : CharacterFsmStateAction
	{
		public string			preAnim;
		public string			loopAnim;
		public float			chargeSpeed;
		public FsmEvent			onPosition;
		[ObjectType(typeof(Direction))]
		public FsmEnum			directionVar;
	
		/// <summary>
		/// Last facing applied. OnEnter resets it to NONE, so the first SetFacing call of each
		/// entry always picks an animation.
		/// </summary>
		private									Direction		previousDirection	= Direction.NONE;
		protected								CoroutineHandle currentCoroutine	= default(CoroutineHandle);
		public UnityEngine.Vector3				targetOffset;
		public float 							targetTreshold;

		protected Transform			target;
	
		private bool				isCharging;
		/// <summary>
		/// Speed the movement had when PreCharge began. It is restored on arrival and in OnExit, so
		/// the ramp does not leave the unit slowed.
		/// </summary>
		private float				maxspeed;
		protected AttackInfoHolder attackInfoHolder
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
			// The player transform is read once here and reused on every entry.
			target = Player.Instance.transform;
		}
		public override void OnEnter()
		{
			movement.OverrideJump(Vector3.zero);
			currentCoroutine = Timing.RunCoroutine(PreCharge());
			previousDirection = Direction.NONE;
		}
		protected IEnumerator<float> PreCharge()
		{
			// Points from the goal to the boss. The loop compares its squared length with the
			// squared threshold, which avoids a square root.
			Vector3 fromGoal = unit.transform.position - (target.transform.position + targetOffset);
			float time = 0.0f;
			maxspeed = movement.GetSpeed();

			while(fromGoal.sqrMagnitude > targetTreshold * targetTreshold)
			{
				// speedX, speedY form the unit vector from the boss toward the goal. For fromGoal
				// (1, 0) the z angle is 270, minus 90 gives 180, so the move is (-1, 0).
				float angle = Quaternion.FromToRotation(Vector3.up, fromGoal).eulerAngles.z - 90.0f;
				float speedX = Mathf.Cos(angle * Mathf.Deg2Rad);
				float speedY = Mathf.Sin(angle * Mathf.Deg2Rad);

				// Linear ramp: with maxspeed 8, at time 0.5 the speed is 0.25 * 8 = 2, and from
				// two seconds on it stays at 8.
				if (time < 2.0f)
				{
					movement.SetSpeed(((time / 2.0f) * maxspeed));
				}
				else
				{
					movement.SetSpeed(maxspeed);
				}

				// Facing follows the player's side, while speedX is the travel direction.
				// SetFacing combines the two to choose the forward or backward animation.
				SetFacing(target.position.x < movement.transform.position.x ? Direction.LEFT : Direction.RIGHT, speedX);
				movement.OverrideDirection(speedX, speedY);
				time += Time.deltaTime;

				yield return Time.deltaTime;
				// Recomputed after the yield, so the loop test tracks where the player has moved
				// since the last frame.
				fromGoal = unit.transform.position - (target.transform.position + targetOffset);
			}
			movement.SetSpeed(maxspeed);
			movement.OverrideDirection(0f, 0f);

			// The handle is replaced so OnExit kills whichever coroutine is live. The Complete
			// handler is attached before SetAnimation so the completion is not missed.
			currentCoroutine = Timing.RunCoroutine(Charge());
			spineAnim.Complete += OnAnimationComplete;
			spineAnim.SetAnimation(0, loopAnim, false);
		}
		protected IEnumerator<float> Charge()
		{
			// Runs until OnExit sets isCharging to false; OnExit also kills it through the handle.
			isCharging = true;
			while (isCharging)
			{
				Direction direction = target.position.x < movement.transform.position.x ? Direction.LEFT : Direction.RIGHT;
				SetFacing(direction);
				yield return Time.deltaTime;
			}
		}
		protected virtual void OnAnimationComplete(TrackEntry trackEntry)
		{
			// Complete fires for any animation on this state, so only the loop animation ends the
			// action.
			if (trackEntry.animation.name != loopAnim) return;
			spineAnim.Complete -= OnAnimationComplete;
			Fsm.Event(onPosition);
		}
		public override void OnExit()
		{
			// Undoes everything entry may have set: steering, the live coroutine, a handler whose
			// animation never completed, and the speed.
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
				// Forward when the boss faces the way it travels (facing right with speedX 0.5, or
				// left with speedX -0.5), otherwise backward. This is only evaluated when the
				// facing side changes.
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
		/// Pushes one facing to the FSM variable, the sprite and both hitbox flips so they stay in
		/// step.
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
