using System;
using System.Linq;
using Fentaza.Ads;
using Fentaza.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdsTests : World
{
    /// <summary>
    /// Builds the first scene and steps one frame, so the controller's start-up has run before a
    /// test calls it.
    /// </summary>
    AdsController Boot()
    {
        FirstScene.Build();
        var ads = new GameObject("AdsController").AddComponent<AdsController>();
        Engine.Step();
        return ads;
    }

    [Fact]
    public void AdsShowWhenReadyCacheAgainAndCacheOnLaterScenes()
    {
        var ads = Boot();
        var copy = new GameObject("AdsController").AddComponent<AdsController>();
        Engine.Step();
        // A destroyed Unity object compares false, so this shows the second controller is gone
        // after one frame.
        Assert.False(copy);

        bool? closed = null;
        GameplayEventsManager.ShowInterstitial(r => closed = r);
        // No interstitial is ready yet: the caller is still answered true, nothing is shown and
        // one cache request has been made.
        Assert.True(closed);
        Assert.Equal((0, 1), (TTAds.Interstitial.Shown, TTAds.Interstitial.Cached));

        TTAds.Interstitial.SetReady(true);
        GameplayEventsManager.ShowInterstitial(r => closed = r);
        Assert.Equal(1, TTAds.Interstitial.Shown);
        Assert.Equal("forcedAds", TTAnalytics.Sent.Last().name);
        // A little over three seconds after the show, a new interstitial is cached, raising the
        // count from one to two.
        Engine.Run(3.1f);
        Assert.Equal(2, TTAds.Interstitial.Cached);

        TTAds.RewardedVideo.SetReady(true);
        bool? rewarded = null;
        int onClose = 0;
        Assert.True(AdsController.isAdsReady);
        GameplayEventsManager.ShowRewardVid(r => rewarded = r, () => onClose++);
        Assert.Equal((true, 1, 1), (rewarded, onClose, TTAds.RewardedVideo.Shown));
        Assert.Empty(Alerts);
        Engine.Run(3.1f);
        Assert.Equal(1, TTAds.RewardedVideo.Cached);

        SceneManager.buildScenes.AddRange(new[] { "Announcement", "MainMenu" });
        SceneManager.LoadScene("Announcement");
        // Loading Announcement leaves both counts as they were, while MainMenu adds one cache of
        // each kind; the controller outlives both loads.
        Assert.Equal((2, 1), (TTAds.Interstitial.Cached, TTAds.RewardedVideo.Cached));
        SceneManager.LoadScene("MainMenu");
        Assert.Equal((3, 2), (TTAds.Interstitial.Cached, TTAds.RewardedVideo.Cached));
        Assert.True(ads);
    }

    [Fact]
    public void AMissingOrFailedVideoAnswersFalseAndTheAlertClosesItOnce()
    {
        Boot();
        bool? rewarded = null;
        int onClose = 0;
        GameplayEventsManager.ShowRewardVid(r => rewarded = r, () => onClose++);
        // With no video ready the reward answer is false, onClose is held back and one cache
        // request is made.
        Assert.Equal((false, 0, 1), (rewarded, onClose, TTAds.RewardedVideo.Cached));
        Assert.Equal(Text(UITextType.VideoNotFound), Alerts.Single().message);
        // Closing the alert is what runs the caller's onClose, so the count goes from zero to one
        // here.
        Alerts.Single().onClose();
        Assert.Equal(1, onClose);

        TTAds.RewardedVideo.SetReady(true, new Exception("Playback failed"));
        GameplayEventsManager.ShowRewardVid(r => rewarded = r, () => onClose++);
        Assert.False(rewarded);
        Assert.Equal(2, Alerts.Count);
        Alerts[1].onClose?.Invoke();
        Assert.Equal(2, onClose);
    }
}
