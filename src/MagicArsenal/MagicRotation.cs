/*
 * Spins the attached object each frame by rotateVector degrees per second, in either its own local
 * space or world space.
 */
using UnityEngine;

namespace MagicArsenal
{

    public class MagicRotation : MonoBehaviour
    {
        public enum spaceEnum
        {
            Local,
            World
        }

        public spaceEnum rotateSpace;

        [Header("Rotate axises by degrees per second")] public Vector3 rotateVector = Vector3.zero;


        void Start ()
        {
		
        }
	
        // Update is called once per frame
        void Update ()
        {
            if (rotateSpace == spaceEnum.Local)
            {
                // Scaling by Time.deltaTime keeps the rate independent of frame rate, and without
                // a Space argument Rotate turns around the local axes.
                transform.Rotate(rotateVector * Time.deltaTime);
            }

            if (rotateSpace == spaceEnum.World)
            {
                transform.Rotate(rotateVector * Time.deltaTime, Space.World);
            }
        }
    }
}
