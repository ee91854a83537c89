/*
 * Wraps a Character controller, turning gameplay requests into velocities, jumps, gravity and stop
 * flags. Move speed is kept as a base value plus a current value, so speed changes do not
 * compound.
 */
using Solvorio.Physics;
using Spine.Unity.Modules;
using UnityEngine;

namespace Solvorio.Gameplay
{
	[RequireComponent(typeof(Character))]
	public class UnitMovement : MonoBehaviour
	{
		[SerializeField]
		private Character character;
		[SerializeField]
		private float moveSpeed;
		[SerializeField]
		private SkeletonRenderSeparator separator;
		[SerializeField]
		private Renderer unitRenderer;
		/// <summary>
		/// Base speed for multipliers; it is zero until Start or SetSpeed runs, so
		/// MultiplyMovementSpeed before then gives zero.
		/// </summary>
		private float defaultSpeed;

		public void Intro(bool isFootOnlyRaycast)
		{
			character.SetFootOnlyRaycast(isFootOnlyRaycast);
		}

		private void Start()
		{
			SetSpeed(moveSpeed);
		}

		public void SetSpeed(float moveSpeed)
		{
			defaultSpeed = moveSpeed;
			this.moveSpeed = moveSpeed;
		}

		public float GetSpeed()
		{
			return moveSpeed;
		}

		/// <summary>
		/// Scales the base, not the current speed: SetSpeed(5) then MultiplyMovementSpeed(2) gives
		/// 10, and a later SetAnimationSpeed(0.5) gives 2.5, not 5.
		/// </summary>
		public void MultiplyMovementSpeed(float multiplier)
		{
			moveSpeed = defaultSpeed * multiplier;
		}

		public void SetAnimationSpeed(float timeScale)
		{
			moveSpeed = (defaultSpeed * timeScale);
		}

		public Renderer GetUnitRenderer()
		{
			return unitRenderer;
		}

		public void OverrideStop(bool isOverrideStop)
		{
			character.OverrideStop(isOverrideStop);
		}

		public void SetStop(bool isStop)
		{
			character.SetStop(isStop);
		}

		public void AirAttackMovement(float xForce, float yForce)
		{
			// An upward force becomes a jump with zero horizontal velocity; otherwise x is set and
			// y is added to the current vertical velocity.
			if (yForce > 0)
			{
				OverrideJump(new Vector3(0, yForce));
			}
			else
			{
				character.SetVelocityX(xForce);
				character.AddVelocityY(yForce);
			}
		}

		public void OverrideJump(Vector3 force)
		{
			character.OverrideJump(force.y);
			character.SetVelocityX(force.x);
		}

		public bool ForceToAir(Vector3 force)
		{
			return character.ForceToAir(force);
		}

		public void SetDirection(Direction direction)
		{
			SetDirection((int)direction);
		}

		/// <summary>
		/// A direction of -1 with moveSpeed 5 sets x velocity to -5.
		/// </summary>
		public void SetDirection(int direction)
		{
			character.SetVelocityX(direction * moveSpeed);
		}

		/// <summary>
		/// Uses the given speed instead of the stored one; an int first argument selects this
		/// overload over the float pair.
		/// </summary>
		public void OverrideDirection(int direction, float moveSpeed)
		{
			character.SetVelocityX(direction * moveSpeed);
		}

		/// <summary>
		/// Both axes are scaled by the current moveSpeed.
		/// </summary>
		public void OverrideDirection(float speedX, float speedY)
		{
			character.SetVelocityX(moveSpeed * speedX);
			character.SetVelocityY(moveSpeed * speedY);
		}

		public bool Jump()
		{
			// Keeps the current horizontal velocity and uses the character's jump height for y.
			return ForceToAir(new Vector3(character.Velocity.x, character.JumpHeight));
		}

		public float GetPositionX()
		{
			return (character.myTransform.position.x);
		}

		public float GetPositionY()
		{
			return (character.myTransform.position.y);
		}

		public Vector2 Velocity
		{
			get
			{
				return character.Velocity;
			}
		}

		public bool IsGrounded
		{
			get
			{
				return character.Grounded;
			}
		}

		/// <summary>
		/// Sets the value as given; a grab's release sets -300, the normal gravity.
		/// </summary>
		public void SetGravity(float gravity)
		{
			character.gravity.gravity = gravity;
		}

		public void SetActiveSeperator(bool isActive)
		{
			separator.enabled = isActive;
		}

		public void DisableUpdate(bool isDisable)
		{
			character.disableUpdate = isDisable;
		}

		public void CancelJump()
		{
			character.CancelJump();
		}
	}
}
