/*
 * Whenever the object is enabled, spawns the pooled "Particle_Spawn" effect at its local position
 * plus SpawnedPosition and logs where.
 */
using DigitalRuby.Pooling;
using UnityEngine;

public class OnSpawnedFX : MonoBehaviour {
	public Transform SpawnedFX;
	[SerializeField] private Vector3 SpawnedPosition;
	private void spawnFX() {
		SpawningPool.CreateFromCache("Particle_Spawn", transform.localPosition + SpawnedPosition, new Quaternion());
        Debug.Log("Create spawn particle on " + transform.localPosition + SpawnedPosition);
	}

	private void OnEnable() {
		spawnFX();
    }
}
