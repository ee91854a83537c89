/*
 * Tracks whether a unit is grabbing and finds what it could grab by raycasting from this transform
 * in its facing direction. Grab and Release only set the flag; Release also raises onReleasedE.
 */
using UnityEngine;
using Solvorio.Utility;

namespace Solvorio.Gameplay
{
	public class GrabberHitbox : MonoBehaviour
	{
		[Header("Components")]
		public Unit unit;
		public FlippableTransform flippable;

		[Header("Variables")]
		public LayerMask layerMask;
		public float detectionDistance;
		public bool isGrabbing;
		/// <summary>
		/// Raycasts on each read; null when nothing is hit or the hit object has no
		/// GrabbableHitBox.
		/// </summary>
		public GrabbableHitBox GrabbableUnit
		{
			get
			{
				GrabbableHitBox grabbableHitbox = null;

				RaycastHit hit = Utility.Utility.DetectHit(transform,
															 flippable.FlipX.ToVector3X(),
															 detectionDistance,
															 layerMask.value);
				if (hit.collider != null)
				{
					grabbableHitbox = hit.collider.GetComponent<GrabbableHitBox>();
				}
				return grabbableHitbox;
			}
		}

		public event ReleasedDelegate onReleasedE;
		public delegate void ReleasedDelegate();

		public void Grab()
		{
			isGrabbing = true;
		}

		public void Release()
		{
			isGrabbing = false;
			if (onReleasedE != null)
			{
				onReleasedE();
			}
		}
	}
}
