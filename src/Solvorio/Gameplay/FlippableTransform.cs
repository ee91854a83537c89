/*
 * Mirrors this object's local X offset when FlipX changes, using the X position recorded in Start
 * as the unflipped distance.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class FlippableTransform : MonoBehaviour
    {
        private float initialDistance;
        /// <summary>
        /// Starts true, so the starting position counts as unflipped; setting false moves X to
        /// minus initialDistance.
        /// </summary>
        private bool flipX = true;

        private void Start()
        {
            initialDistance = transform.localPosition.x;
        }

        public bool FlipX
        {
            get
            {
                return flipX;
            }
            set
            {
                if (flipX != value)
                {
                    // For example, starting x 2: false moves it to -2, and true moves it back to
                    // 2. Setting the property before Start runs uses a distance of 0.
                    int flippedMultiplier = value ? 1 : -1;
                    Vector3 flippedMoveDistance = transform.localPosition;
                    flippedMoveDistance.x = flippedMultiplier * initialDistance;
                    transform.localPosition = flippedMoveDistance;
                    flipX = value;
                }
            }
        }
    }
}
