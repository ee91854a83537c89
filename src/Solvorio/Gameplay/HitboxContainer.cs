/*
 * Mirrors a unit's box colliders and flippable children when its facing changes. Awake caches the
 * colliders, including inactive ones, and their authored center x. FlipX true restores that x and
 * false negates it, so a center x of 0.5 becomes -0.5.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
	public class HitboxContainer : MonoBehaviour
	{
		public FlippableTransform[] flippables;
		public BoxCollider[] colliders;
		public BoxCollider2D[] colliders2D;
		public float[] centerX;

		/// <summary>
		/// Starts true, so the authored layout counts as the unflipped state.
		/// </summary>
		private bool flipX = true;

		private void Awake()
		{
			colliders = GetComponentsInChildren<BoxCollider>(true);
			flippables = GetComponentsInChildren<FlippableTransform>();
            colliders2D = GetComponentsInChildren<BoxCollider2D>(true);
			// One stored x per 3D collider, indexed like colliders; 2D colliders are only enabled
			// and disabled.
			centerX = new float[colliders.Length];
			for (int i = 0, len = centerX.Length; i < len; i++)
			{
				centerX[i] = colliders[i].center.x;
			}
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
					SetFlipColliders(value);
					SetFlipFlippables(value);
					flipX = value;
				}
			}
		}

		private void SetFlipColliders(bool flip)
		{
			int flipValue = flip ? 1 : -1;
			for (int i = 0, len = colliders.Length; i < len; i++)
			{
				Vector3 center = colliders[i].center;
				center.x = centerX[i] * flipValue;
				colliders[i].center = center;
			}
		}

		private void SetFlipFlippables(bool flip)
		{
			if (flippables != null)
			{
				for (int i = 0, len = flippables.Length; i < len; i++)
				{
					flippables[i].FlipX = flip;
				}
			}
		}

		/// <summary>
		/// Enables or disables the 3D and 2D colliders together.
		/// </summary>
		public void SetActiveColliders(bool isActive)
		{
			for (int i = 0, len = colliders.Length; i < len; i++)
			{
				colliders[i].enabled = isActive;
			}
            for (int i = 0, len = colliders2D.Length; i < len; i++)
            {
                colliders2D[i].enabled = isActive;
            }
		}
	}
}
