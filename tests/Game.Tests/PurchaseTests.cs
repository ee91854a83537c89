/*
 * Purchases and restores run against a scripted store stub after Boot has built the first scene
 * and stepped one frame. The tests allow, cancel, price or mark products owned, then check the
 * results reported, the product ids requested and the alerts shown.
 */
using System.Collections.Generic;
using System.Linq;
using Touchten.IAP;
using UnityEngine;
using Xunit;

public class PurchaseTests : World
{
    FirstScene Boot()
    {
        var scene = FirstScene.Build();
        Engine.Step();
        return scene;
    }

    [Fact]
    public void PurchasesAnswerByTheStoreResultAndPricesComeFromTheCache()
    {
        var scene = Boot();
        var results = new List<PurchaseStat>();
        TTIAP.AllowPurchase("com.miritor.casual");
        // Short product names become prefixed store ids with spaces dropped, so "5000 coin"
        // requests the 5000coin id.
        GameplayEventsManager.OnPurchase("casual", results.Add);
        TTIAP.CancelNextPurchase();
        GameplayEventsManager.OnPurchase("casual", results.Add);
        GameplayEventsManager.OnPurchase("5000 coin", results.Add);

        // Only the allowed product succeeds; the cancelled attempt reports Canceled and the
        // product never allowed reports Failed. Only that failure raises the restore hint.
        Assert.Equal(new[] { PurchaseStat.Success, PurchaseStat.Canceled, PurchaseStat.Failed }, results);
        Assert.Equal(new[] { "com.miritor.casual", "com.miritor.casual", "com.miritor.5000coin" }, TTIAP.PurchaseRequests);
        Assert.Equal(Text(UITextType.TryToRestore), Alerts.Single().message);

        // GetPrice answers from a cache. The first query misses the price just set, and the second
        // returns $0.99 even though $1.99 was set since.
        TTIAP.SetPrice("com.miritor.biker", "$0.99");
        Assert.Equal("Not Available", scene.IAP.GetPrice("biker"));
        TTIAP.SetPrice("com.miritor.biker", "$1.99");
        Assert.Equal("$0.99", scene.IAP.GetPrice("biker"));
        Assert.Equal("Not Available", scene.IAP.GetPrice("formal"));
    }

    [Fact]
    public void RestoreFindsNothingOrGivesBackPremiumOnceAndTheOwnedCharacters()
    {
        var scene = Boot();
        var restore = new GameObject("Restore").AddComponent<RestorePurchase>();
        restore.Restore();
        Assert.Equal(Text(UITextType.RestoreFailed), Alerts.Single().message);

        TTIAP.SetOwned("com.miritor.premium");
        TTIAP.SetOwned("com.miritor.biker");
        restore.Restore();

        Assert.Equal(Text(UITextType.RestoreSuccess), Alerts.Last().message);
        Assert.False(scene.LoadingSimple.isShown);
        Assert.True(PlayerData.premium);
        Assert.Equal(3000, (int)PlayerData.currentCoin);
        Assert.False(PlayerData.GetCharacter("biker").isLocked);

        Object.Destroy(restore);
        // Resetting the static flag stands for a new launch. A restorer destroyed within its first
        // frame, then a fresh one restoring, must not grant the 3000 coins a second time.
        RestorePurchase.isPremiumRestored = 0; // a later launch
        Object.Destroy(new GameObject("Restore").AddComponent<RestorePurchase>());
        Engine.Step();
        new GameObject("Restore").AddComponent<RestorePurchase>().Restore();
        Assert.Equal(3000, (int)PlayerData.currentCoin);
    }
}
