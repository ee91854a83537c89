using UnityEngine;

namespace Solvorio.Physics
{
	/// <summary>
	/// Moves its platform along its own x axis at speed units per second, from Start when its
	/// activation type is ACTIVATE_ON_START.
	/// </summary>
	public class DirectionalPlatform : MonoBehaviour
	{
		public float speed;
		public PlatformActivationType activeType;
		private bool isActive;

		private void Start()
		{
			isActive = activeType == PlatformActivationType.ACTIVATE_ON_START;
		}

		private void Update()
		{
			if (isActive)
			{
				transform.position += transform.right * (speed * Time.deltaTime);
			}
		}
	}
}
