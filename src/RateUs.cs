/*
 * Rate prompt with yes and no follow-up panels. Rating unlocks a fixed character, opens the store
 * link and records the rating in PlayerPrefs. Feedback opens a support email.
 */
using UnityEngine;
using Fentaza.Utilities;

public class RateUs : MonoBehaviour
{
    [SerializeField]
    private GameObject mainWindow;
    [SerializeField]
    private GameObject yesResponse;
    [SerializeField]
    private GameObject noResponse;
    [SerializeField]
    private string url = "http://rate.example/app";

    public void Response(bool yes)
    {
        mainWindow.SetActive(false);
        // Exactly one follow-up panel is shown, based on the answer.
        yesResponse.SetActive(yes);
        noResponse.SetActive(!yes);
    }

    public void RateAction()
    {
        // The character is granted before the link opens, and the "RateUs" flag and UI refresh
        // come after.
        PlayerData.GetCharacter("jason").Buy();
        Application.OpenURL(url);
        PlayerPrefs.SetInt("RateUs", 1);
        CharaUI.OnRefreshUI(0);
    }

    public void GiveFeedback() {
        UserSupport.SendSupportEmail();
    }
}
