using UnityEngine;

namespace Solvorio.Physics
{
	[System.Serializable]
	public class CharacterGravity
	{
		/// <summary>
		/// Units per second squared; -300 is the normal pull.
		/// </summary>
		public float gravity = -300f;
	}

	/// <summary>
	/// Moves a unit by its velocity and gravity, and stands it on the 2D colliders of the ground
	/// mask below its feet (its pivot). Ground is met only while not rising, so a unit jumps up
	/// through a platform and lands on it from above.
	/// </summary>
	public class Character : MonoBehaviour
	{
		public CharacterGravity gravity = new CharacterGravity();
		/// <summary>
		/// How high a jump rises.
		/// </summary>
		public float JumpHeight = 10f;
		/// <summary>
		/// Environment and Passthrough.
		/// </summary>
		public LayerMask groundMask = (1 << Gameplay.LayerList.Environment) | (1 << Gameplay.LayerList.Passthrough);
		/// <summary>
		/// Ground is looked for under the centre and under both edges of the feet.
		/// </summary>
		public float footWidth = 1f;
		public bool disableUpdate;
		public Transform myTransform;

		private const float skinHeight = 0.5f;
		private Vector2 velocity;
		private bool isGrounded;
		private bool isStop;
		private bool isOverrideStop;
		private bool isFootOnly;

		public Vector2 Velocity
		{
			get { return velocity; }
		}

		public bool Grounded
		{
			get { return isGrounded; }
		}

		private void Awake()
		{
			myTransform = transform;
		}

		public void SetVelocityX(float x)
		{
			velocity.x = x;
		}

		public void SetVelocityY(float y)
		{
			velocity.y = y;
		}

		public void AddVelocityY(float y)
		{
			velocity.y += y;
		}

		/// <summary>
		/// While stopped the unit does not move along x.
		/// </summary>
		public void SetStop(bool isStop)
		{
			this.isStop = isStop;
		}

		/// <summary>
		/// While overridden a stop is ignored, so a knock-back is not held by what stands ahead.
		/// </summary>
		public void OverrideStop(bool isOverrideStop)
		{
			this.isOverrideStop = isOverrideStop;
		}

		/// <summary>
		/// Looks for ground under the centre of the feet only, so the unit drops as soon as its
		/// centre passes an edge.
		/// </summary>
		public void SetFootOnlyRaycast(bool isFootOnly)
		{
			this.isFootOnly = isFootOnly;
		}

		/// <summary>
		/// Leaves the ground with force.x as the speed along x and force.y as the height to rise.
		/// </summary>
		public bool ForceToAir(Vector3 force)
		{
			velocity.x = force.x;
			OverrideJump(force.y);
			return true;
		}

		/// <summary>
		/// Rises to the given height from wherever the unit is, on the ground or in the air.
		/// </summary>
		public void OverrideJump(float height)
		{
			velocity.y = Mathf.Sign(height) * Mathf.Sqrt(2f * Mathf.Abs(gravity.gravity * height));
			isGrounded = false;
		}

		public void CancelJump()
		{
			if (velocity.y > 0)
			{
				velocity.y = 0;
			}
		}

		private void Update()
		{
			if (disableUpdate)
			{
				return;
			}

			float deltaTime = Time.deltaTime;
			Vector3 position = myTransform.position;
			if (!isStop || isOverrideStop)
			{
				position.x += velocity.x * deltaTime;
			}

			// The rise of this frame under constant gravity, so a jump peaks at its height.
			float rise = (velocity.y + 0.5f * gravity.gravity * deltaTime) * deltaTime;
			velocity.y += gravity.gravity * deltaTime;

			float groundY = 0;
			isGrounded = velocity.y <= 0 && FindGround(position, -rise, out groundY);
			if (isGrounded)
			{
				position.y = groundY;
				velocity.y = 0;
			}
			else
			{
				position.y += rise;
			}
			myTransform.position = position;
		}

		/// <summary>
		/// The highest ground top between a little above the feet and the fall of this frame.
		/// </summary>
		private bool FindGround(Vector3 position, float fall, out float groundY)
		{
			groundY = float.NegativeInfinity;
			int rays = isFootOnly ? 1 : 3;
			for (int i = 0; i < rays; i++)
			{
				float offset = i == 0 ? 0 : (i == 1 ? -footWidth : footWidth);
				Vector2 origin = new Vector2(position.x + offset, position.y + skinHeight);
				RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, skinHeight + fall, groundMask.value);
				// A ray that starts inside a collider is inside a wall, not above ground.
				if (hit.collider != null && hit.distance > 0 && hit.point.y > groundY)
				{
					groundY = hit.point.y;
				}
			}
			return groundY > float.NegativeInfinity;
		}
	}
}
