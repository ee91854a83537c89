/*
 * Every frame raycasts in the facing direction and tells the unit's movement to stop while
 * anything on layerMask is within detectionDistance, clearing the stop otherwise.
 */
using UnityEngine;
using Solvorio.Utility;

namespace Solvorio.Gameplay
{
	public class StopperHitbox : MonoBehaviour
	{
		[Header("Components")]
		public Unit unit;
		public FlippableTransform flippable;

		[Header("Variables")]
		public LayerMask layerMask;
		public float detectionDistance;

		private void Update()
		{
			unit.movement.SetStop(Utility.Utility.DetectHit(transform,
															flippable.FlipX.ToVector3X(),
															detectionDistance,
															layerMask.value).collider != null);
		}
	}
}
