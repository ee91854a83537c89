using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fentaza.Analytics;
using Solvorio.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AnalyticsTests : World
{
    /// <summary>A launch: the analytics' once-a-run state is new, then the first scene boots.</summary>
    static void Launch()
    {
        // Both fields are private statics, so reflection is the only way in; without it a test
        // would start with the values a previous test left.
        foreach (var (field, value) in new[] { ("isInit", false), ("newSession", true) })
            typeof(AnalyticsController).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        FirstScene.Build();
        Engine.Step();
    }

    /// <summary>
    /// Last throws when no event of that name was sent, so a missing event fails the test at this
    /// call.
    /// </summary>
    static Dictionary<string, object> Sent(string name) => TTAnalytics.Sent.Last(e => e.name == name).data;

    [Fact]
    public void ALaunchSendsTheSessionStartWithTheDaysAndSessionsKept()
    {
        // The last save was two days ago with three days and five sessions kept; the checks expect
        // dayCount 5 (3 + 2) and sessionCount back at 1, both also saved.
        PlayerPrefs.SetString("SavedDateTime", DateTime.Now.AddDays(-2).ToString());
        PlayerPrefs.SetInt("SavedDayCount", 3);
        PlayerPrefs.SetInt("SavedSessionCount", 5);
        Launch();

        var start = Sent("userIdentifier");
        Assert.Equal((5, 1, 1), ((int)start["dayCount"], (int)start["sessionCount"], (int)start["eventCount"]));
        Assert.Equal((1000, "Normal", 3), ((int)start["possessedCoin"], (string)start["currentCharacter"], (int)start["analyticsVersion"]));
        Assert.Equal((5, 1), (PlayerPrefs.GetInt("SavedDayCount"), PlayerPrefs.GetInt("SavedSessionCount")));
        Assert.Single(TTAnalytics.Sent);
    }

    [Fact]
    public void LevelStartAndEndSendTheLoadoutPlayIdAndTheLevelsCounters()
    {
        Launch();
        // The saved play id before any play; each start send below raises it by one, so after two
        // sends both the event and the save hold playId + 2.
        int playId = PlayerPrefs.GetInt("SavedPlayID");
        UIContext.Store("weaponItems", new List<LoadoutItem> { new LoadoutItem { weapon = WeaponType.GUN }, new LoadoutItem { weapon = WeaponType.LAUNCHER } }, true);
        UnitBuilder.Levels();
        MadLevelManager.MadLevel.LoadLevelByName("1-1");
        var sender = new GameObject("Analytics").AddComponent<AnalyticsEventSender>();
        var level = new GameObject("GameplayController").AddComponent<GameplayController>();
        sender.SendStartData();
        sender.SendStartData();
        var start = Sent("startPlay");
        // The event read is the second send's, which carries playId + 2 and is not marked as a
        // first play.
        Assert.Equal(("1-1", playId + 2, false), ((string)start["levelID"], (int)start["playID"], (bool)start["isFirstPlay"]));
        // The loadout of GUN and LAUNCHER comes out as handgun and grenade_launcher true, with
        // shotgun false.
        Assert.Equal((true, false, true), ((bool)start["handgun"], (bool)start["shotgun"], (bool)start["grenade_launcher"]));
        Assert.Equal(playId + 2, PlayerPrefs.GetInt("SavedPlayID"));

        // Just over two seconds of play gives durationPlay 2, a whole number of seconds.
        Engine.Run(2.05f);
        level.coins = 150;
        level.revivecount = 1;
        sender.endResult = EndLevelResult.END_WIN;
        sender.SendEndData();
        var end = Sent("endPlay");
        Assert.Equal(("END_WIN", 150, 2, 1, playId + 2), ((string)end["endResult"], (int)end["coin"], (int)end["durationPlay"], (int)end["reviveCount"], (int)end["playID"]));
    }

    [Fact]
    public void ButtonsPurchasesUpgradesAndAdsAreSentAndTheDebugPanelShowsThem()
    {
        Launch();
        var debug = new GameObject("AnalyticDebug");
        var text = debug.AddComponent<Text>();
        var panel = new GameObject("Panel");
        var overlay = debug.AddComponent<AnalyticDebug>();
        Engine.Wire(overlay, "Data", text); Engine.Wire(overlay, "panel", panel);
        var button = new GameObject("Shop").AddComponent<ButtonEventAnalytic>();
        Engine.Wire(button, "btn", ButtonType.SHOP_MAIN);
        Engine.Step();

        button.Send();
        Assert.Equal("SHOP_MAIN", Sent("clickLog")["button"]);
        // Both purchases name the button pressed just before as source, and the second one's
        // repeatBuyCount is 2.
        AnalyticsController.SendIAPEvent("com.deddyrage.1000coin", 1, AnalyticsController.lastButton, 1000);
        AnalyticsController.SendIAPEvent("com.deddyrage.casual", 1, AnalyticsController.lastButton);
        Assert.Equal((2, "SHOP_MAIN"), ((int)Sent("inAppPurchase")["repeatBuyCount"], (string)Sent("inAppPurchase")["source"]));
        // The added coins let the first power upgrade be bought, which sends level 1.
        PlayerData.currentCoin += 5000;
        UpgradeController.GetUpgradeData("power").BuyUpgrade();
        Assert.Equal(("power", 1), ((string)Sent("upgrade")["upgradeID"], (int)Sent("upgrade")["level"]));
        AnalyticsController.SendIncentAdsEvent("VENDING", "COMPLETE");
        Assert.Equal("COMPLETE", Sent("incentAds")["state"]);
        Assert.Contains("Analytics Event : incentAds", text.text);

        overlay.Toggle();
        Assert.False(panel.activeSelf);
        overlay.Clear();
        Assert.Equal("", text.text);
    }
}
