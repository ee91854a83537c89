using UnityEngine;
using UnityEngine.UI;

public class ShopElement : BaseElement
{
    private ShopType shopType;
	[SerializeField] private ShopPortrait coinPortrait;
	[SerializeField] private ShopPortrait charPortrait;
	[SerializeField] private Text itemValue;
    [SerializeField] private Text itemType;
    [SerializeField] private GameObject bonusObject;
    [SerializeField] private Text bonusValue;
	[SerializeField] private Text price;
	[SerializeField] private RectTransform priceRect;
	[SerializeField] private float charSize;
	[SerializeField] private float coinSize;

    [SerializeField] private GameObject bestDealObject;
    [SerializeField] private Text bestDealText;

    private string id;

    /// <summary>
    /// data must be a ShopItem. Any other type makes _data null and fails on the next line.
    /// </summary>
    public override void Init<T>(T data)
    {
        ShopItem _data = data as ShopItem;
        shopType = _data.type;

        itemValue.text = _data.name;
        id = _data.id;
		bestDealObject.SetActive (_data.bestDeal);



		if (_data.bonusVal > 0) {
			bonusObject.SetActive (true);
			bonusValue.text = "Remove Ads";
		} else {
			bonusObject.SetActive (false);
		}

        itemType.text = shopType.ToString();

        if (shopType == ShopType.COIN)
        {
            coinPortrait.setIcon = _data.icon;
            coinPortrait.SetActive = true;
            charPortrait.SetActive = false;
			priceRect.sizeDelta = new Vector2 (coinSize, priceRect.sizeDelta.y);
        }
        else
        {
            // SOLVORIO items show their id instead of their name.
            if (shopType == ShopType.SOLVORIO)
            {
                itemValue.text = _data.id;
            }

            charPortrait.setIcon = _data.icon;
            coinPortrait.SetActive = false;
            charPortrait.SetActive = true;
			priceRect.sizeDelta = new Vector2 (charSize, priceRect.sizeDelta.y);
        }

        // The displayed price is looked up by product id.
        price.text = IAPController.instance.GetPrice(_data.id);        
    }

    public void Buy()
    {
        string id = this.id; // the shop refresh after a purchase refills this row with another item
        UIEvent.ShowSimpleLoading();

        GameplayEventsManager.OnPurchase(id, (PurchaseStat result) =>
        {                        
            if (result == PurchaseStat.Success)
            {
                UIEvent.CloseSimpleLoading();

				int reward = 0;

				// Per-product purchase count kept in PlayerPrefs under the product id. The first
				// purchase stores 1.
				int buyCount = PlayerPrefs.GetInt (id, 0);
				buyCount++;
				PlayerPrefs.SetInt (id, buyCount);

                if (shopType == ShopType.COIN)
                {
                    // A coin id not listed here gives a reward of 0 and leaves coins unchanged.
                    switch(id)
                    {
                        case "1000coin":
                            reward = 1000;
                            break;
                        case "5000coin":
                            reward = 5000;
                            break;
                        case "10000coin":
                            reward = 10000;
                            break;
                    }
                    PlayerData.currentCoin += reward;
                }
                else if (shopType == ShopType.PREMIUM)
                {
                    // A premium purchase grants premium (as the premium window's does), then opens that window.
                    PlayerData.BuyPremium();
                    UIController.OpenWindow((int)WindowType.SHOP_PREMIUM);
                }
                else
                {
                    // Every other type is treated as a character id.
                    PlayerData.GetCharacter(id).Buy();
                }

				// The analytics id is the product id with a prefix, sent as one more purchase (the
				// running total adds it, as for a character) with the coin reward.
				AnalyticsController.SendIAPEvent ("com.deddyrage." + id, 1, AnalyticsController.lastButton, reward);
            }

            UIEvent.CloseSimpleLoading();

        });
    }
}
