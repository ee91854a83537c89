using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Touchten.IAP;
using UniRx;
using UnityEngine;
using Xunit;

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
        coin.OnCollide();
        Assert.Equal(1010, (int)PlayerData.currentCoin);
        Assert.Equal(1010, (int)UIContext.Get<ObscuredInt>("coin"));
        PlayerData.currentCoin += 5;
        Assert.Equal(1015, ObscuredPrefs.GetInt("coin", 0));

        PlayerData.SetHighestLevel("3_1");
        PlayerData.SetHighestLevel("");
        Assert.Equal("1_0", (string)PlayerData.HighestLevel);

        PlayerData.SetupWaitTime(3600);
        PlayerData.SetupWaitTime(60);
        Assert.InRange((float)PlayerData.waitTimeLeft, 3598f, 3600f);
        PlayerData.ReduceWaitTime(1800);
        Assert.InRange((float)PlayerData.waitTimeLeft, 1798f, 1800f);
        Assert.InRange((float)PlayerData.waitTimeLeft, 1798f, 1800f);

        new GameObject("SaveData").AddComponent<SaveData>().SendMessage("OnApplicationPause", true);
        Engine.Reset();
        MenuTests.Boot();
        Assert.Equal(1015, (int)PlayerData.currentCoin);
        Assert.True(PlayerData.hasWait);
        Assert.InRange((float)PlayerData.waitTimeLeft, 1797f, 1800f);
        PlayerData.FinishWaitTime();
        Assert.False(PlayerData.hasWait);
    }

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
        premium.BuyPremium();
        Assert.False(window.isShown);
        Assert.False(PlayerData.premium);
        Assert.Equal(1000, (int)PlayerData.currentCoin);

        window.Show();
        TTIAP.AllowPurchase("com.miritor.premium");
        premium.BuyPremium();
        Assert.False(window.isShown);
        Assert.True(PlayerData.premium);
        Assert.Equal(3000, ObscuredPrefs.GetInt("coin", 0));
        Assert.Equal(new[] { "com.miritor.premium", "com.miritor.premium" }, TTIAP.PurchaseRequests);
    }

    [Fact]
    public void RestoreGrantsWhatTheStoreReturnsAndPremiumOnlyOnce()
    {
        MenuTests.Boot();
        var restore = new GameObject("Restore").AddComponent<RestorePurchase>();
        restore.Restore();
        Assert.False(PlayerData.premium);

        TTIAP.SetOwned("com.miritor.premium");
        TTIAP.SetOwned("com.miritor.casual");
        TTIAP.SetOwned("com.miritor.nobody");
        restore.Restore();
        Assert.True(PlayerData.premium);
        Assert.False(PlayerData.GetCharacter("casual").isLocked);
        Assert.Equal(3000, (int)PlayerData.currentCoin);
        Assert.Contains(Engine.Logs, l => l.StartsWith("[Warning]") && l.Contains("nobody"));

        restore.Restore();
        Assert.Equal(3000, (int)PlayerData.currentCoin);
    }

    /// <summary>A row of the shop list that keeps the item it was given (ShopElement is not in the
    /// build yet).</summary>
    class ShopRow : BaseElement
    {
        public ShopItem item;
        public override void Init<T>(T data) => item = data as ShopItem;
    }

    static ShopData Shop(params (string id, ShopType type)[] items)
    {
        var data = ScriptableObject.CreateInstance<ShopData>();
        data.items = items.Select(i => new ShopItem { id = i.id, name = i.id, type = i.type }).ToList();
        return data;
    }

    [Fact]
    public void ShopListsCoinPacksWithoutOwnedPremiumAndOnlyLockedCharacters()
    {
        MenuTests.Boot();
        var shop = new GameObject("Shop").AddComponent<ShopWindow>();
        var list = MenuTests.List(shop.gameObject, new GameObject("ShopElement").AddComponent<ShopRow>());
        Engine.Wire(shop, "listData", list);
        Engine.Wire(shop, "coinData", Shop(("premium", ShopType.PREMIUM), ("1000coin", ShopType.COIN), ("5000coin", ShopType.COIN)));
        Engine.Wire(shop, "charData", Shop(("casual", ShopType.SOLVORIO), ("fighter", ShopType.SOLVORIO), ("nobody", ShopType.SOLVORIO)));
        Engine.Step();
        string[] Listed() => MenuTests.Rows(list).Select(r => r.GetComponent<ShopRow>().item.id).ToArray();

        shop.Show();
        Assert.Equal(new[] { "premium", "1000coin", "5000coin" }, Listed());
        shop.ChangeToggle(false);
        Assert.Equal(new[] { "casual", "fighter" }, Listed());
        PlayerData.GetCharacter("casual").Buy();
        Assert.Equal(new[] { "fighter" }, Listed());
        PlayerData.BuyPremium();
        shop.ChangeToggle(true);
        Assert.Equal(new[] { "1000coin", "5000coin" }, Listed());
    }
}
