using System.Collections;
using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// Spit flies in an arc that gravity bends down. Where it lands on the ground it stays as a
	/// puddle for groundTime, carrying the ground damage (spitInfo), then goes back to its pool.
	/// </summary>
	public class SpitBullet : Bullet
	{
		public DamageInfo spitInfo;
		public float gravity = 100f;
		public float groundTime = 2f;
		[SerializeField] private LayerMask groundMask;

		private float fallSpeed;
		private bool isGrounded;

		private void OnEnable()
		{
			fallSpeed = 0;
			isGrounded = false;
		}

		protected override void Update()
		{
			if (isGrounded)
				return;

			base.Update();
			fallSpeed += gravity * Time.deltaTime;
			transform.position += Vector3.down * (fallSpeed * Time.deltaTime);

			if (Physics2D.Raycast(transform.position, Vector2.down, 0.5f, groundMask))
			{
				isGrounded = true;
				damageInfo = spitInfo;
				StartCoroutine(Dry());
			}
		}

		private IEnumerator Dry()
		{
			yield return new WaitForSeconds(groundTime);
			ObjectPool.Recycle(this);
		}
	}
}
