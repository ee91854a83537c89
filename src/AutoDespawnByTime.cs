/*
 * Returns its game object to the pool once it has been active for delayTime seconds; the timer
 * restarts each time it is enabled.
 */
using DigitalRuby.Pooling;
using UnityEngine;

public class AutoDespawnByTime : MonoBehaviour
{

    [SerializeField] private float delayTime;
    private float currentTime;

    private void OnEnable()
    {
        currentTime = 0;
    }

    private void Update()
    {
        currentTime += Time.deltaTime;
        if (currentTime >= delayTime)
        {
            currentTime = 0;
            SpawningPool.ReturnToCache(this.gameObject);
        }

    }
}
