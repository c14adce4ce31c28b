/*
 * Abstract component that needs a SkeletonUtilityBone on its object: enabling caches that bone and
 * the first SkeletonUtility found on this object or a parent, then registers with it.
 */
using UnityEngine;

namespace Spine.Unity {
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	abstract public class SkeletonUtilityConstraint : MonoBehaviour {

		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		protected virtual void OnEnable () {
			this.utilBone = this.GetComponent<SkeletonUtilityBone>();
			this.skeletonUtility = this.transform.GetComponentInParent<SkeletonUtility>();
			this.skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			// Uses the reference cached in OnEnable, so OnEnable must have run first.
			this.skeletonUtility.UnregisterConstraint(this);
		}

		abstract public void DoUpdate ();

	}
}
