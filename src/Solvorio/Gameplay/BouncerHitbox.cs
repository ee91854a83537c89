/*
 * Holds the bounceForce vector for a surface that BounceeHitbox finds by tag and component.
 */
using UnityEngine;

namespace Solvorio.Gameplay {
    public class BouncerHitbox : MonoBehaviour {
        public Vector3 bounceForce;
    }
}
