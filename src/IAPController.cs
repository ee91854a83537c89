/*
 * Handles in-app purchases as a single instance kept across scene loads. Localized prices are
 * fetched asynchronously by short product id and cached in a dictionary, so a price reads as 'Not
 * Available' until its fetch returns. Purchases arrive through the gameplay purchase event, which
 * is subscribed only while enabled, and each outcome is passed back as a PurchaseStat. Restores
 * forward the result to the caller only when at least one item came back, with an alert either
 * way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Touchten;
using Touchten.IAP;
using Object = System.Object;

public class IAPController : MonoBehaviour
{
    private const string notAvailable = "Not Available";
    public const string key = "com.miritor.";

    private Dictionary<string, string> localPrice;

    [SerializeField]
    private List<string> keyID;

    public static IAPController instance;

    /// <summary>
    /// Get local price based on productId
    /// </summary>
    /// <param name="id">ProductId without Prefix(com.miritor)</param>
    /// <returns></returns>
    public string GetPrice(string id)
    {
        // A missing key, or a dictionary not yet created, throws into the catch, which starts a
        // fetch for that id; this call still returns 'Not Available' and a later call can return
        // the price.
        var returnVal = notAvailable;
        try
        {
            returnVal = localPrice[id];
        }
        catch (Exception e)
        {
            SetupLocalPrice(id);
            Debug.LogWarning("Key Not Exist: " + id);
        }

        return returnVal;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // A second copy destroys itself at once and returns, so only the first is kept alive
        // across scenes.
        if (instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        GameplayEventsManager.purchaseE += Purchase;
    }

    private void OnDisable()
    {
        GameplayEventsManager.purchaseE -= Purchase;
    }

    public void UpdatePriceList()
    {
        if (localPrice == null)
        {
            localPrice = new Dictionary<string, string>();
        }

        // Requests every id configured in the inspector; ids already cached are skipped by
        // SetupLocalPrice.
        for(int i = 0, length = keyID.Count; i < length; ++i)
        {
            SetupLocalPrice(keyID[i]);
        }
    }


    private void SetupLocalPrice(string id)
    {
        if (localPrice == null)
        {
            localPrice = new Dictionary<string, string>();
        }

        if (!localPrice.ContainsKey(id))
        {
            // Store ids are the "com.miritor." prefix plus the short id; the dictionary key is the
            // short id.
            TTIAP.GetLocalizedPrice(key + id, (result) =>
                    {
                        // Only successful lookups are stored, so a failed id stays uncached and
                        // the next GetPrice for it tries again; the second ContainsKey check
                        // covers two requests for the same id both answering, since Add would
                        // throw on the repeat.
                        if (result.IsSuccess)
                        {
                            if (!localPrice.ContainsKey(id))
                            {
                                localPrice.Add(id, result.LocalPrice);
                            }
                            else
                            {
                                Debug.LogError(result.Error.Message);
                            }
                        }
                    });
        }
        
    }

    public void RestorePurchase(Action<IAPRestoreResult> res)
    {
        UIEvent.ShowSimpleLoading();
        TTIAP.RestorePurchase((result) =>
        {
            Debug.Log("Trigger Restore Result:" + result);
            // The caller's callback runs only for a successful restore with at least one item id.
            if (result.IsSuccess && result.ItemIds != null && result.ItemIds.Count > 0)
            {
                res(result);
                UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.RestoreSuccess));
            }
            else
            {
                UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.RestoreFailed));
            }
            UIEvent.CloseSimpleLoading();
        });
    }

    private void Purchase(string id, Action<PurchaseStat> purchaseSuccess)
    {
        Debug.Log("Purchase...");
        string productId = key + id;
        // Spaces in the id are removed, so "gold pack" becomes "com.miritor.goldpack".
        if (productId.Contains(" "))
            productId = productId.Replace(" ", string.Empty);

        Debug.LogWarning(productId);

        TTIAP.Purchase(productId,
        (result) =>
        {
            Debug.Log("Result: " + result);
            if (result.IsSuccess)
            {
                Debug.Log("ResultSuccess");
                purchaseSuccess(PurchaseStat.Success);
            }
            else
            {
                Debug.Log("ResultElse");
                // Cancellation is reported without an alert; only other failures also suggest
                // restoring.
                if (result.IsCancelled)
                {
                    Debug.Log("ResultSuccess");
                    purchaseSuccess(PurchaseStat.Canceled);
                }
                else
                {
                    Debug.Log("ResultFailed");
                    purchaseSuccess(PurchaseStat.Failed);
                    UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.TryToRestore));
                }
            }
        });
    }
}
