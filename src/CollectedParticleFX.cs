/*
 * Reacts to the pickable's collected flag. On collection it floats the sprite up, fades it,
 * disables the object and spawns an optional particle from the pool by prefab name. When the flag
 * is cleared it restores the sprite's alpha.
 */
using Solvorio.Gameplay;
using DG.Tweening;
using DigitalRuby.Pooling;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BasePickable))]
public class CollectedParticleFX : MonoBehaviour {

	private Transform thisTransform;
	public GameObject CollisionParticle;
	private SpriteRenderer thisSprite;
	public bool HideObject = true;

	private void Awake() {
		thisSprite = GetComponentInChildren<SpriteRenderer>();
		thisTransform = GetComponent<Transform>();
		GetComponent<BasePickable>().isCollected.Subscribe(CreateParticle);
	}

	private void CreateParticle(bool value) {
		// A pooled coin is re-enabled with its flag cleared: its faded sprite shows again. The
		// pool's spawn places it.
		if (!value && HideObject) {
			Color color = thisSprite.color;
			color.a = 1f;
			thisSprite.color = color;
		}

		if (value && HideObject) {
			// Rises 7 units over 0.35 s from the current local Y. The fade starts 0.2 s in and
			// ends at 0.55 s, and only then is the object disabled.
			thisTransform.DOLocalMoveY(7f, 0.35f).SetRelative(true);
			thisSprite.DOFade(0f, 0.35f).SetDelay(0.2f).OnComplete(() => {
				gameObject.SetActive(false);
			});
		}

		if (value && CollisionParticle != null) {
			// The pool is addressed by the prefab's name, and the rotation comes from the prefab
			// itself.
			SpawningPool.CreateFromCache(CollisionParticle.name, thisTransform.position, CollisionParticle.transform.rotation);
		}
	}

}
