/*
 * Applies restored purchases: each restored product id has the store prefix stripped, 'premium'
 * unlocks premium once, and any other id is bought as a character.
 */
using System.Collections.Generic;
using Touchten.IAP;
using UnityEngine;

public class RestorePurchase : MonoBehaviour
{

    /// <summary>
    /// 1 once premium has been restored or bought; then written back to PlayerPrefs on destroy.
    /// </summary>
    public static int isPremiumRestored = 0;

    public void Restore()
    {
        Debug.Log("Restoring..");
        IAPController.instance.RestorePurchase(RestoreItems);
        
    }

    private void OnDestroy()
    {
        // Persists the premium flag only when it is set, so a zero never overwrites a saved 1.
        if (isPremiumRestored == 1) PlayerPrefs.SetInt("premiumRestored", isPremiumRestored);
    }

    private void RestoreItems(IAPRestoreResult result)
    {
        List<string> purchasedItem = result.ItemIds;
        for (int i = 0; i < purchasedItem.Count; i++)
        {
            string transactionID = purchasedItem[i].Replace(IAPController.key, string.Empty);
            Debug.Log(transactionID);
            if (transactionID == "premium")
            {
                // Premium bought or restored this launch, or restored before, is not granted again.
                if (isPremiumRestored != 1 && (isPremiumRestored = PlayerPrefs.GetInt("premiumRestored", 0)) != 1)
                {
                    PlayerData.BuyPremium();
                    isPremiumRestored = 1;
                    PlayerPrefs.SetInt("premiumRestored", isPremiumRestored);
                    continue;
                }
            }
            // An already granted premium id falls through to this character lookup; any exception
            // here is logged as a warning and the loop continues with the next id.
            try
            {
                Debug.Log("buy " + transactionID);
                PlayerData.GetCharacter(transactionID).Buy();
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }
    }
}
