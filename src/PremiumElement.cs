/*
 * Premium offer element that hides itself once the player owns premium. It checks on Awake and on
 * every main menu refresh while enabled. Its button opens the premium shop window.
 */
using UnityEngine;

public class PremiumElement : MonoBehaviour
{
    void OnEnable()
    {
        MainMenuController.OnRefreshUIE += RefreshUI;
    }
    void OnDisable()
    {
        MainMenuController.OnRefreshUIE -= RefreshUI;
    }

	void Awake ()
    {
        RefreshUI();
	}

    void RefreshUI()
    {
        // This only hides the element and never shows it again.
        if (PlayerData.premium)
            gameObject.SetActive(false);
    }

    public void BuyPremium()
    {
        UIController.OpenWindow((int)WindowType.SHOP_PREMIUM);
    }
}
