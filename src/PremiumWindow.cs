/*
 * Buy button handler for the premium shop dialog. It starts the premium purchase behind the simple
 * loading overlay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class PremiumWindow : MonoBehaviour
{
    [SerializeField] private BaseUIDialogWindow baseWindow;

    public void BuyPremium()
    {
        UIEvent.ShowSimpleLoading();

        Debug.Log("Open");

        // The window closes and the overlay hides after every result. Only a successful purchase
        // grants premium.
        GameplayEventsManager.OnPurchase("premium", (PurchaseStat result) =>
        {
            if (result == PurchaseStat.Success)
            {
                PlayerData.BuyPremium();
            }

            Debug.Log("Close!");

            baseWindow.Close();

            UIEvent.CloseSimpleLoading();
        });

    }

}
