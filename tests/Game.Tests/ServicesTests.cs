/*
 * Covers sign-in to the games service, the sign-in icon's look, achievement calls, and local
 * notifications scheduled on quitting, all against stub platform classes. FirstScene is built and
 * stepped once before anything else.
 */
using System.Linq;
using GooglePlayGames;
using Touchten.NativeNotification;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : World
{
    [Fact]
    public void SignInShowsOnTheIconAndAchievementsGoToTheService()
    {
        FirstScene.Build();
        Engine.Step();
        var gpgs = new GameObject("GPGSController").AddComponent<GPGSController>();
        var go = new GameObject("GPGSConnect");
        // The object stays inactive until every field is wired, so its components first run with
        // their references in place.
        go.SetActive(false);
        var connect = go.AddComponent<GPGSConnect>();
        var icon = go.AddComponent<Image>();
        var label = new GameObject("Label").AddComponent<Text>();
        Sprite on = new Sprite(), off = new Sprite();
        Engine.Wire(connect, "targetGraphic", icon); Engine.Wire(connect, "on", on); Engine.Wire(connect, "off", off); Engine.Wire(connect, "connectText", label);
        var achievements = go.AddComponent<GPGSAchievement>();
        go.SetActive(true);
        Engine.Step();
        // While signed out, the icon shows the off sprite at alpha 0.75.
        Assert.Equal((off, 0.75f), (icon.sprite, icon.color.a));

        connect.ToggleLogin();
        // Sign-in is not yet allowed, so the toggle fails with an alert and the label still offers
        // "Sign In".
        Assert.Equal(Text(UITextType.FailedLoginGPGS), Alerts.Single().message);
        Assert.Equal("Sign In", label.text);

        PlayGamesPlatform.AllowSignIn(true);
        connect.ToggleLogin();
        Assert.Equal((on, 1f, "Sign Out"), (icon.sprite, icon.color.a, label.text));
        achievements.ShowAchievement();
        Assert.Equal(1, PlayGamesPlatform.Instance.AchievementsUIShown);
        gpgs.TriggerAchievement("first_mission");
        gpgs.IncrementGPGS("bounty_hunter");
        // A triggered achievement is reported at 100 percent, and an incremental one is raised by
        // 1.
        Assert.Equal(("first_mission", 100.0), PlayGamesPlatform.Instance.Reported.Single());
        Assert.Equal(("bounty_hunter", 1), PlayGamesPlatform.Instance.Incremented.Single());

        connect.ToggleLogin();
        Assert.Equal((off, "Sign In"), (icon.sprite, label.text));
        // After signing out the achievements UI is not opened again, so its counter stays at 1.
        // IsAuthenticated still reads true here.
        achievements.ShowAchievement();
        Assert.True(GPGSController.IsAuthenticated);
        Assert.Equal(1, PlayGamesPlatform.Instance.AchievementsUIShown);
    }

    [Fact]
    public void QuittingSchedulesTheUnlockAtTheEndOfTheWaitAndAComeBackInAnHour()
    {
        FirstScene.Build();
        Engine.Step();
        LocalNotificationController.SetupLocalNotif();
        // With no wait running, only the come-back notification is scheduled: id 1 at 3600 s.
        Assert.Equal((1, 3600f), (TTNativeNotification.Scheduled.Single().Id, TTNativeNotification.Scheduled.Single().DelaySeconds));

        PlayerData.SetupWaitTime(3600);
        PlayerData.ReduceWaitTime(600);
        // 3600 - 600 = 3000; the lower bound of 2990 allows for time that passes between the
        // calls.
        Assert.InRange((float)PlayerData.waitTimeLeft, 2990, 3000); // the locked window's countdown
        LocalNotificationController.SetupLocalNotif();
        var unlock = TTNativeNotification.Scheduled.Single(n => n.Id == 0);
        Assert.Equal("Level Unlocked", unlock.Body);
        Assert.InRange(unlock.DelaySeconds, 2990, 3000);
        // The second setup adds the unlock notification, id 0, with the remaining wait as its
        // delay, and does not add the id 1 entry a second time.
        Assert.Equal(2, TTNativeNotification.Scheduled.Count);
    }
}
