using System.Collections;
using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// A shot that explodes where it hits: it stops, and for one frame its box grows to the blast
	/// size and carries the explosion's damage, then it goes back to its pool.
	/// </summary>
	public class ExplodingBullet : Bullet
	{
		public DamageInfo explodingInfo;
		public float blastSize = 10f;

		private BoxCollider box;
		private Vector3 shotSize;
		private bool isExploding;

		private void Awake()
		{
			box = GetComponent<BoxCollider>();
			shotSize = box.size;
		}

		private void OnEnable()
		{
			isExploding = false;
			box.size = shotSize;
		}

		protected override void Update()
		{
			if (!isExploding)
				base.Update();
		}

		protected override void OnHit()
		{
			if (isExploding)
				return;

			isExploding = true;
			StartCoroutine(Explode());
		}

		private IEnumerator Explode()
		{
			yield return null;
			// The blast tells whose attack it was, as the shot does.
			explodingInfo.character = damageInfo.character;
			explodingInfo.transform = damageInfo.transform;
			damageInfo = explodingInfo;
			box.size = new Vector3(blastSize, blastSize, blastSize);
			yield return null;
			ObjectPool.Recycle(this);
		}
	}
}
