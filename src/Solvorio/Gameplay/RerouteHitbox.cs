/*
 * Answers whether anything on layerMask lies within detectionDistance in the facing direction,
 * raycasting anew on each IsReroute call.
 */
using UnityEngine;
using Solvorio.Utility;

namespace Solvorio.Gameplay
{
	public class RerouteHitbox : MonoBehaviour
	{
		[Header("Components")]
		public Unit unit;
		public FlippableTransform flippable;

		[Header("Variables")]
		public LayerMask layerMask;
		public float detectionDistance;

		public bool IsReroute()
		{
			return Utility.Utility.DetectHit(transform,
											 flippable.FlipX.ToVector3X(),
											 detectionDistance,
											 layerMask.value).collider != null;
		}
	}
}
