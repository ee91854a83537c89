/*
 * Lets a unit find a bouncer beneath it by querying downward from this transform over
 * detectionDistance against layerMask.
 */
using UnityEngine;
using Solvorio.Utility;

namespace Solvorio.Gameplay {
    public class BounceeHitbox : MonoBehaviour {
        [Header("Components"), SerializeField] public Unit unit;
        [Header("Variables"), SerializeField] public LayerMask layerMask;
        [SerializeField] public float detectionDistance;

        public BouncerHitbox BouncerHitbox {
            get {
                BouncerHitbox bouncerHitbox = null;
                // Runs on every read, so each access queries again; it returns null on no hit, a
                // hit without the Bounce tag, or one lacking BouncerHitbox.
                RaycastHit2D hit = Utility.Utility.DetectHit2D(transform, Vector3.down, detectionDistance, layerMask.value);
                if (hit.collider != null && hit.collider.CompareTag("Bounce")) {
                    bouncerHitbox = hit.collider.GetComponent<BouncerHitbox>();
                }

                return bouncerHitbox;
            }
        }
    }
}
