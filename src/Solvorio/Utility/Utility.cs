/*
 * Shared helpers for facing and forward hit detection. DetectHit and DetectHit2D turn a local
 * direction into world space, cast a ray of the given length, draw it as a debug line and return
 * the hit. The hit's collider is null on a miss, so callers test collider to detect contact.
 */
using Solvorio.Gameplay;
using UnityEngine;

namespace Solvorio.Utility
{
	public static class Utility
	{
		/// <summary>
		/// Returns LEFT when the source is right of the target; otherwise, including equal x, it
		/// returns UP.
		/// </summary>
		public static Direction GetFacing(GameObject source, GameObject target)
		{
			var sourcePosition = source.transform.position;
			var targetPosition = target.transform.position;
			var direction = Direction.NONE;
			if (sourcePosition.x > targetPosition.x)
			{
				direction = Direction.LEFT;
			}
			else
			{
				direction = Direction.UP;
			}
			return direction;
		}

		public static RaycastHit DetectHit(this Transform origin, Vector3 direction, float distance, int layerMask)
		{
			Vector3 forward = origin.TransformDirection(direction);
			// Normalizing keeps the cast length equal to distance in world units.
			Vector3 normalDir = forward.normalized;
			Vector3 endPoint = origin.position + (distance * direction);

			RaycastHit hit;
			if (UnityEngine.Physics.Raycast(origin.position, normalDir, out hit, distance, layerMask))
			{
				endPoint = hit.point;
			}
			Debug.DrawLine(origin.position, endPoint, Color.cyan);
			return hit;
		}

		public static RaycastHit2D DetectHit2D(this Transform origin, Vector3 direction, float distance, int layerMask)
		{
			Vector3 forward = origin.TransformDirection(direction);
			Vector3 normalDir = forward.normalized;
			Vector3 endPoint = origin.position + (distance * direction);

			RaycastHit2D hit = Physics2D.Raycast(origin.position, normalDir, distance, layerMask);
			if (hit.collider != null)
			{
				endPoint = hit.point;
			}
			Debug.DrawLine(origin.position, endPoint, Color.cyan);
			return hit;
		}

		public static Vector3 ToVector3X(this bool isFacingRight)
		{
			if (isFacingRight)
				return Vector3.right;
			else
				return Vector3.left;
		}
	}
}
