using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// A shot: it flies straight along x at its speed and carries the damage of the weapon that
	/// fired it.
	/// </summary>
	public class Bullet : MonoBehaviour
	{
		public DamageInfo damageInfo;
		public float speed = 100f;

		private float direction = 1f;

		public void SetDirection(bool isFacingRight)
		{
			direction = isFacingRight ? 1f : -1f;
		}

		/// <summary>
		/// The bullet takes the firer's tag, so that it hits the firer's enemies.
		/// </summary>
		public void SetTag(GameObject target, string tag)
		{
			target.tag = tag;
		}

		private void Update()
		{
			transform.position += Vector3.right * (direction * speed * Time.deltaTime);
		}
	}
}
