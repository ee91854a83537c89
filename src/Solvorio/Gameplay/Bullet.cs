using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// A shot: it flies at its speed along its angle, mirrored by its direction, and carries the
	/// damage of the weapon that fired it. It goes back to its pool when it hits what its tag may
	/// hurt.
	/// </summary>
	public class Bullet : MonoBehaviour
	{
		public DamageInfo damageInfo;
		public float speed = 100f;

		private float direction = 1f;
		private float angle;
		protected float spread;

		public void SetDirection(bool isFacingRight)
		{
			direction = isFacingRight ? 1f : -1f;
		}

		/// <summary>
		/// The angle in degrees: 0 flies along the direction, 90 up, -90 down.
		/// </summary>
		public void SetAngle(float degrees)
		{
			angle = degrees;
		}

		/// <summary>
		/// The bullet takes the firer's tag, so that it hits the firer's enemies.
		/// </summary>
		public void SetTag(GameObject target, string tag)
		{
			target.tag = tag;
		}

		/// <summary>
		/// Back in its pool, it forgets its last firer's aim: each weapon sets only what it needs.
		/// </summary>
		private void OnDisable()
		{
			direction = 1f;
			angle = 0f;
		}

		protected virtual void Update()
		{
			float radians = (angle + spread) * Mathf.Deg2Rad;
			transform.position += new Vector3(direction * Mathf.Cos(radians), Mathf.Sin(radians), 0) * (speed * Time.deltaTime);
		}

		private void OnTriggerEnter(Collider other)
		{
			CollisionType collisionType = other.gameObject.GetCollisionType(GetComponent<Collider>());
			if (collisionType == CollisionType.Damage || collisionType == CollisionType.Hitable)
			{
				OnHit();
			}
		}

		protected virtual void OnHit()
		{
			ObjectPool.Recycle(this);
		}
	}
}
