/*
 * Fires the secret-area gameplay event once, on the first 3D trigger entry by a collider tagged
 * PlayerHealth.
 */
using Solvorio.Gameplay;
using UnityEngine;

public class SecretAreaTrigger : MonoBehaviour
{
    private bool isActivated;

    private void OnTriggerEnter(Collider other)
    {
        if (!isActivated && other.CompareTag("PlayerHealth"))
        {
            GameplayEventsManager.OnSecretArea();
            isActivated = true;
        }
    }
}
