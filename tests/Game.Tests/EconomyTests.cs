/*
 * These tests cover the player profile and its saving on app lifecycle messages, premium and shop
 * purchases, restoring purchases, and the premium banner. MenuTests.Boot starts each test from a
 * profile with 1000 coins. TTIAP decides which products may be bought or are owned, and
 * TTAnalytics.Sent records the analytics events sent. Saving is checked by sending the message,
 * calling Engine.Reset, booting again and reading the values back.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Fentaza.Analytics;
using Touchten.IAP;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuTests;

public class EconomyTests : World
{
    [Fact]
    public void ProfileKeepsCoinsLevelAndTheUnlockWaitAndFlushesOnPause()
    {
        MenuTests.Boot();
        var coin = new GameObject("Coin").AddComponent<CoinItem>();
        coin.isCollected = new BoolReactiveProperty();
        Engine.Wire(coin, "coinAnimator", coin.gameObject.AddComponent<Animator>());
        Engine.Step();
        // Collecting one coin adds 10, taking 1000 to 1010, and the UI context's "coin" value
        // follows.
        coin.OnCollide();
        Assert.Equal(1010, (int)PlayerData.currentCoin);
        Assert.Equal(1010, (int)UIContext.Get<ObscuredInt>("coin"));

        // Neither "3_1" nor "" changes the stored highest level, which stays "1_0".
        PlayerData.SetHighestLevel("3_1");
        PlayerData.SetHighestLevel("");
        Assert.Equal("1_0", (string)PlayerData.HighestLevel);

        // The second call doesn't replace the running wait: it still reads about 3600 s, not 60.
        // The ranges allow for time passing.
        PlayerData.SetupWaitTime(3600);
        PlayerData.SetupWaitTime(60);
        Assert.InRange((float)PlayerData.waitTimeLeft, 3598f, 3600f);
        // Reducing by 1800 leaves about 1800 s of the 3600.
        PlayerData.ReduceWaitTime(1800);
        Assert.InRange((float)PlayerData.waitTimeLeft, 1798f, 1800f);
        Assert.InRange((float)PlayerData.waitTimeLeft, 1798f, 1800f);

        // A pause with true flushes the profile. After Reset and Boot, the coins and the wait come
        // back, and the wait has kept counting down, hence the lower bound of 1797.
        new GameObject("SaveData").AddComponent<SaveData>().SendMessage("OnApplicationPause", true);
        Engine.Reset();
        MenuTests.Boot();
        Assert.Equal(1010, (int)PlayerData.currentCoin);
        Assert.True(PlayerData.hasWait);
        Assert.InRange((float)PlayerData.waitTimeLeft, 1797f, 1800f);
        PlayerData.FinishWaitTime();
        Assert.False(PlayerData.hasWait);
    }

    /// <summary>
    /// Losing focus and quitting save; gaining focus or resuming from pause does not. An unsaved
    /// run boots back to 1000 coins.
    /// </summary>
    [Theory]
    [InlineData("OnApplicationFocus", false, true)]
    [InlineData("OnApplicationFocus", true, false)]
    [InlineData("OnApplicationPause", false, false)]
    [InlineData("OnApplicationQuit", null, true)]
    public void SaveDataFlushesOnFocusLossPauseAndQuitOnly(string message, object arg, bool saved)
    {
        MenuTests.Boot();
        PlayerData.currentCoin = 42;
        new GameObject("SaveData").AddComponent<SaveData>().SendMessage(message, arg);
        Engine.Reset();
        MenuTests.Boot();
        Assert.Equal(saved ? 42 : 1000, (int)PlayerData.currentCoin);
    }

    [Fact]
    public void BuyingPremiumGrantsItWith2000CoinsAndTheWindowClosesWhateverTheResult()
    {
        MenuTests.Boot();
        var window = new GameObject("PremiumWindow").AddComponent<BaseUIDialogWindow>();
        var premium = window.gameObject.AddComponent<PremiumWindow>();
        Engine.Wire(premium, "baseWindow", window);
        Engine.Step();

        window.Show();
        // With the purchase not allowed, the window still closes, no premium is granted and the
        // coins stay at 1000.
        premium.BuyPremium();
        Assert.False(window.isShown);
        Assert.False(PlayerData.premium);
        Assert.Equal(1000, (int)PlayerData.currentCoin);

        window.Show();
        TTIAP.AllowPurchase("com.miritor.premium");
        // A successful purchase grants premium and writes 1000 + 2000 = 3000 coins to
        // ObscuredPrefs straight away.
        premium.BuyPremium();
        Assert.False(window.isShown);
        Assert.True(PlayerData.premium);
        Assert.Equal(3000, ObscuredPrefs.GetInt("coin", 0));
        // Both attempts reach the store, the failed one included.
        Assert.Equal(new[] { "com.miritor.premium", "com.miritor.premium" }, TTIAP.PurchaseRequests);
        TTIAP.SetOwned("com.miritor.premium");
        // Restoring the premium already bought adds no second 2000 coins.
        new GameObject("Restore").AddComponent<RestorePurchase>().Restore();
        Assert.Equal(3000, (int)PlayerData.currentCoin);
    }

    [Fact]
    public void RestoreGrantsWhatTheStoreReturnsAndPremiumOnlyOnce()
    {
        MenuTests.Boot();
        var restore = new GameObject("Restore").AddComponent<RestorePurchase>();
        // With nothing owned, restoring grants nothing.
        restore.Restore();
        Assert.False(PlayerData.premium);

        TTIAP.SetOwned("com.miritor.premium");
        TTIAP.SetOwned("com.miritor.casual");
        TTIAP.SetOwned("com.miritor.nobody");
        // Owned premium and casual are granted. The unknown "nobody" product is only logged as a
        // warning that names it.
        restore.Restore();
        Assert.True(PlayerData.premium);
        Assert.False(PlayerData.GetCharacter("casual").isLocked);
        Assert.Equal(3000, (int)PlayerData.currentCoin);
        Assert.Contains(Engine.Logs, l => l.StartsWith("[Warning]") && l.Contains("nobody"));

        // A second restore leaves the coins at 3000, so the premium bonus is granted only once.
        restore.Restore();
        Assert.Equal(3000, (int)PlayerData.currentCoin);
    }

    /// <summary>A row of the shop list as its prefab holds it.</summary>
    static ShopElement ShopRow()
    {
        var row = new GameObject("ShopElement").AddComponent<ShopElement>();
        foreach (var text in new[] { "itemValue", "itemType", "price" }) UnitBuilder.Part<Text>(row, text);
        // Each portrait gets a child named "icon" that holds its Image.
        foreach (var portrait in new[] { "coinPortrait", "charPortrait" }) UnitBuilder.Part<Image>(UnitBuilder.Part<ShopPortrait>(row, portrait), "icon");
        // The bonus text sits inside bonusObject, which starts inactive.
        Engine.Wire(row, "bonusValue", UnitBuilder.Child(UnitBuilder.Part(row, "bonusObject", false), "bonusValue", Vector3.zero).AddComponent<Text>());
        UnitBuilder.Part(row, "bestDealObject", false);
        UnitBuilder.Part<RectTransform>(row, "priceRect");
        // The price box is 200 wide on coin rows and 300 wide on character rows.
        Engine.Wire(row, "coinSize", 200f);
        Engine.Wire(row, "charSize", 300f);
        return row;
    }

    static ShopData Shop(params (string id, ShopType type)[] items)
    {
        var data = ScriptableObject.CreateInstance<ShopData>();
        // Each item's name is its id upper-cased, and it gets a fresh sprite to compare the shown
        // portrait against.
        data.items = items.Select(i => new ShopItem { id = i.id, name = i.id.ToUpper(), type = i.type, icon = new Sprite() }).ToList();
        return data;
    }

    [Fact]
    public void ShopListsCoinPacksWithoutOwnedPremiumAndOnlyLockedCharactersWithBadgesPortraitAndPrice()
    {
        MenuTests.Boot();
        var shop = new GameObject("Shop").AddComponent<ShopWindow>();
        var list = List(shop.gameObject, ShopRow());
        var coins = Shop(("premium", ShopType.PREMIUM), ("1000coin", ShopType.COIN), ("5000coin", ShopType.COIN));
        coins.items[2].bestDeal = true;
        coins.items[2].bonusVal = 1;
        Engine.Wire(shop, "listData", list);
        Engine.Wire(shop, "coinData", coins);
        var chars = Shop(("biker", ShopType.SOLVORIO), ("classic", ShopType.SOLVORIO), ("nobody", ShopType.SOLVORIO));
        Engine.Wire(shop, "charData", chars);
        Engine.Step();
        string[] Listed() => Rows(list).Select(r => In<Text>(r, "itemValue").text).ToArray();
        // the texts shown, the best-deal badge, the portrait shown, the price box's width
        (string, bool, Sprite, float) Last() => Rows(list).Last() is var r ? (string.Join(" ", r.GetComponentsInChildren<Text>().Select(t => t.text)),
            In<Transform>(r, "bestDealObject").gameObject.activeSelf, r.GetComponentsInChildren<Image>().Single().sprite, In<RectTransform>(r, "priceRect").sizeDelta.x) : default;

        shop.Show();
        Assert.Equal(new[] { "PREMIUM", "1000COIN", "5000COIN" }, Listed());
        // The last coin row shows its name, its type, "Not Available" when no price is known, and
        // its bonus text. It shows the best-deal badge, the coin icon, and the 200 price width.
        Assert.Equal(("5000COIN COIN Not Available Remove Ads", true, coins.items[2].icon, 200f), Last());
        shop.ChangeToggle(false);
        // The character tab lists only the locked characters; "nobody" does not appear. These rows
        // show the id rather than the upper-cased name.
        Assert.Equal(new[] { "biker", "classic" }, Listed());
        Assert.Equal(("classic SOLVORIO $0.99", false, chars.items[1].icon, 300f), Last());
        TTIAP.AllowPurchase("com.miritor.biker");
        // Buying biker unlocks it, so the list refreshes without it.
        Rows(list).First().GetComponent<ShopElement>().Buy();
        Assert.Equal(new[] { "classic" }, Listed());
        // The analytics bundle ID uses a different prefix from the store product ID.
        Assert.Equal("com.deddyrage.biker", TTAnalytics.Sent.Single(e => e.name == "inAppPurchase").data["bundleID"]);
        shop.ChangeToggle(true);
        // Buying premium while the coin tab is shown refreshes the list, and the premium pack
        // drops out.
        PlayerData.BuyPremium();
        Assert.Equal(new[] { "1000COIN", "5000COIN" }, Listed());
    }

    [Fact]
    public void AShopPurchaseAddsThePacksCoinsUnlocksTheCharacterOrGrantsPremiumAndIsCounted()
    {
        MenuTests.Boot();
        new GameObject("UIController").AddComponent<UIController>();
        var premiumWindow = UnitBuilder.Window<BaseUIDialogWindow>((int)WindowType.SHOP_PREMIUM);
        var row = ShopRow();
        Engine.Step();
        // When paid is false, the purchase isn't allowed and so fails.
        void Buy(string id, ShopType type, bool paid = true)
        {
            if (paid) TTIAP.AllowPurchase("com.miritor." + id);
            row.Init(new ShopItem { id = id, type = type });
            row.Buy();
        }

        // The failed 5000 pack adds nothing, so two 1000 packs give 1000 + 1000 + 1000 = 3000.
        Buy("5000coin", ShopType.COIN, false);
        Buy("1000coin", ShopType.COIN);
        Buy("1000coin", ShopType.COIN);
        Assert.Equal(3000, ObscuredPrefs.GetInt("coin", 0));
        Buy("casual", ShopType.SOLVORIO);
        Assert.False(PlayerData.GetCharacter("casual").isLocked);
        // A premium purchase also opens the premium window.
        Buy("premium", ShopType.PREMIUM);
        Assert.True(premiumWindow.isShown);
        Assert.True(PlayerData.premium);
        // repeatBuyCount counts successful purchases across all items, 1 to 4, with the failed one
        // skipped. coinEarned is 0 for non-coin items.
        var sent = TTAnalytics.Sent.Where(e => e.name == "inAppPurchase").Select(e => (e.data["bundleID"], e.data["coinEarned"], e.data["repeatBuyCount"]));
        Assert.Equal(new (object, object, object)[] { ("com.deddyrage.1000coin", 1000, 1), ("com.deddyrage.1000coin", 1000, 2),
            ("com.deddyrage.casual", 0, 3), ("com.deddyrage.premium", 0, 4) }, sent);
    }

    [Fact]
    public void ThePremiumBannerOpensThePremiumWindowAndHidesOncePremium()
    {
        MenuTests.Boot();
        new GameObject("UIController").AddComponent<UIController>();
        var premiumWindow = UnitBuilder.Window<BaseUIDialogWindow>((int)WindowType.SHOP_PREMIUM);
        var banner = new GameObject("PremiumBanner").AddComponent<PremiumElement>();
        Engine.Step();
        // The banner opens the premium window. Once premium is owned, the banner hides, and a new
        // banner hides itself after its first step.
        banner.BuyPremium();
        Assert.True(premiumWindow.isShown);
        PlayerData.BuyPremium();
        Assert.False(banner.gameObject.activeSelf);
        banner = new GameObject("PremiumBanner").AddComponent<PremiumElement>();
        Engine.Step();
        Assert.False(banner.gameObject.activeSelf);
    }
}
