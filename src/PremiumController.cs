/*
 * On load, premium players go straight to the Announcement scene, and others see the premium
 * object for three seconds first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PremiumController : MonoBehaviour
{
    [SerializeField] private GameObject premium;

    private void Awake()
    {
        if (PlayerData.premium)
        {
            GoToMainMenu();
        }
        else
        {
            StartCoroutine(ShowPremium());
        }
    }

    private IEnumerator ShowPremium()
    {
        this.premium.SetActive(true);
        // WaitForSeconds uses scaled time, so this delay stretches if the time scale is lowered.
        yield return new WaitForSeconds(3f);
        GoToMainMenu();
    }

    private void GoToMainMenu()
    {
        SceneManager.LoadScene("Announcement");
    }
}
