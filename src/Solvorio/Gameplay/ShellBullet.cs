using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// A shell that leaves the barrel at a random spread of up to spreadAngle degrees off its aim.
	/// </summary>
	public class ShellBullet : Bullet
	{
		public float spreadAngle = 10f;

		public void Spread()
		{
			spread = Random.Range(-spreadAngle, spreadAngle);
		}
	}
}
