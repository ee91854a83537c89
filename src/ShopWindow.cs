/*
 * Shop dialog with a coin tab and a character tab. Each tab fills a ListGenerator from its
 * ShopData. The coin tab hides premium items once the player owns premium. The character tab lists
 * only characters that are still locked. A main menu refresh rebuilds whichever tab was last
 * shown.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopWindow : BaseUIDialogWindow
{
	[SerializeField] private ListGenerator listData;

	[SerializeField] private ShopData coinData;
    [SerializeField] private ShopData charData;
    private bool isCoinTab;

    /// <summary>
    /// Listens only while enabled. A refresh rebuilds the list of the tab shown.
    /// </summary>
    void OnEnable()
    {
        MainMenuController.OnRefreshUIE += RefreshUI;
    }

    void OnDisable()
    {
        MainMenuController.OnRefreshUIE -= RefreshUI;
    }

    void RefreshUI()
    {
        // isCoinTab remembers the last tab, so a refresh after a purchase keeps the player on it.
        ChangeToggle(isCoinTab);
    }

    public override void Show()
    {
        base.Show();
        // Every opening starts on the coin tab, whichever tab was open before.
        isCoinTab = true;
        UpdateShopCoin(coinData);
    }

    public void ChangeToggle(bool isActive)
    {
        isCoinTab = isActive;
        if (isActive)
        {
            UpdateShopCoin(coinData);
        }
        else
        {
            UpdateShopChar(charData);
        }
    }

    public void UpdateShopCoin(ShopData data)
    {
        List<ShopItem> shopItem = new List<ShopItem>();

        for (int i = 0; i < data.items.Count; i++)
        {
            try
            {
                // Premium items are listed only for players without premium. All other types are
                // always listed.
                if (data.items[i].type == ShopType.PREMIUM)
                {
                    if (!PlayerData.premium)
                    {
                        shopItem.Add(data.items[i]);
                    }
                }
                else
                {
                    shopItem.Add(data.items[i]);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

        }
		// The list is rebuilt from the filtered items only.
		listData.Generate (shopItem);
    }

    public void UpdateShopChar(ShopData data)
    {
        List<ShopItem> shopItem = new List<ShopItem>();

        for (int i = 0; i < data.items.Count; i++)
        {
            bool isLocked = false;

            // If the lookup fails, the error is logged and isLocked stays false, so the item is left
            // out. Only locked characters are listed.
            try
            {
                isLocked = PlayerData.GetCharacter(data.items[i].id).isLocked;
            }
            catch(Exception e)
            {
                Debug.Log(e.Message);
            }

            if (isLocked)
            {
                shopItem.Add(data.items[i]);
            }
        }
		listData.Generate (shopItem);
    }
}
