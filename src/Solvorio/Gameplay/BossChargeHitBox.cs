using UnityEngine;
using Solvorio.Utility;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// Tells a charging boss when it has run into something on the layer mask ahead of it.
	/// </summary>
	public class BossChargeHitBox : MonoBehaviour
	{
		public FlippableTransform flippable;
		public LayerMask layerMask;
		public float detectionDistance;

		public bool IsCrashed
		{
			get
			{
				return Utility.Utility.DetectHit(transform, flippable.FlipX.ToVector3X(), detectionDistance, layerMask.value).collider != null;
			}
		}
	}
}
