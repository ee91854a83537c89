/*
 * Spawns a pooled "Hit_Punch" effect each time the watched health value drops. Enemies read the
 * Health found in their children, and other objects read the hitable health on BaseHitable.
 */
using Solvorio.Gameplay;
using DigitalRuby.Pooling;
using UniRx;
using UnityEngine;

public class HitFX : MonoBehaviour {

	[SerializeField] private Health objectHealth;
    /// <summary>
    /// Starts at 0, so a first emitted value of zero or more spawns no effect.
    /// </summary>
    private int lastHealth;

	private Transform thisTransform;
	[SerializeField] private Transform hitFXPosition;
	[SerializeField] private HitObjType thisObjType;

	private ReactiveProperty<int> healthReactive = new ReactiveProperty<int>();

    private void Awake() {
        thisTransform = GetComponent<Transform>();
    }

    private void Start() {
		if (thisObjType == HitObjType.Enemy) {
			objectHealth = GetComponentInChildren<Health>();
			healthReactive = objectHealth.health;
		} else {
			healthReactive = GetComponent<BaseHitable>().hitableHealth;
		}

		// The subscription goes to the property chosen in Start, not to the one the field was
		// created with.
		if (healthReactive != null) {
			healthReactive.Subscribe(x => {
				AddHitFX(x);
			});
		}
    }

    private void AddHitFX(int currentHealth) {
        if (currentHealth < lastHealth) {
            CreateHitFX();
        }
        lastHealth = currentHealth;
    }

    private void CreateHitFX() {
        SpawningPool.CreateFromCache("Hit_Punch", 
			getSpawnPosition(), new Quaternion());
    }

	private Vector3 getSpawnPosition() {
		float randomX = Random.Range(-1.5f, 1.5f);
		float randomY = Random.Range(7.5f, 9f);

		// Without hitFXPosition, the effect lands at a random offset above this object, with x in
		// [-1.5, 1.5] and y in [7.5, 9]. With hitFXPosition set, it lands exactly at that
		// transform.
		return hitFXPosition == null ? 
			thisTransform.position + new Vector3(randomX, randomY, 0) : 
			hitFXPosition.position;
	}
}
