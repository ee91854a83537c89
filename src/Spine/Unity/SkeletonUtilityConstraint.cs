/*
 * Abstract base for constraints on a Spine utility bone. Enabling the component caches the bone
 * and registers it with the ancestor SkeletonUtility, and disabling it unregisters it; subclasses
 * implement DoUpdate.
 */
using UnityEngine;

namespace Spine.Unity {
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		#region Overrides
		protected virtual void OnEnable () {
			utilBone = this.GetComponent<SkeletonUtilityBone>();
			// Searches this object and then its parents, so the bone can sit anywhere beneath a
			// SkeletonUtility.
			skeletonUtility = this.transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			skeletonUtility.UnregisterConstraint(this);
		}
		#endregion

		#region API
		public abstract void DoUpdate();
		#endregion
	}

}
