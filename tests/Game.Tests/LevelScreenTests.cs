using System.Linq;
using MadLevelManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelScreenTests : World
{
    static void Back()
    {
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Step();
    }

    [Fact]
    public void BackOpensThePauseWindowWithTheMissionAndPausesTheGame()
    {
        var game = UnitBuilder.Level("1-1");
        MadLevelProfile.SetLevelBoolean("1-1", "intel", true);
        var pause = UnitBuilder.Window<PauseWindow>();
        var anim = UnitBuilder.Part<Animator>(pause, "anim");
        var title = UnitBuilder.Part<Text>(pause, "lvlText");
        var time = UnitBuilder.Part<Text>(pause, "timeMission");
        var rows = new[] { "complete", "intel", "timeLimit" }.Select(r => UnitBuilder.Mission(pause, r)).ToArray();
        Engine.Step();

        Assert.Equal("Mission 1-1", title.text);
        Assert.Equal("Finish the mission under 03:00", time.text);
        Assert.Equal(new[] { "off", "on", "off" }, rows.Select(UnitBuilder.Seen));

        Back();
        Assert.True(pause.isShown);
        Assert.Equal(new[] { "show" }, anim.Triggers);
        Assert.Equal(GameplayController.GameState.Pause, game.gameState);
        Assert.Equal(0, Time.timeScale);
        Back();
        Assert.False(pause.isShown);
        Assert.Equal(GameplayController.GameState.Play, game.gameState);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>The level-clear window as the level's canvas holds it.</summary>
    static EndWindow EndWindow()
    {
        var end = UnitBuilder.Window<EndWindow>();
        Engine.Wire(end, "stars", Enumerable.Range(0, 3).Select(i => UnitBuilder.Child(end.gameObject, "Star", Vector3.zero)).ToArray());
        foreach (var part in new[] { "success", "failed", "quitBtn", "nextBtn", "rewardBtn", "mission" }) UnitBuilder.Part(end, part);
        foreach (var text in new[] { "resultTime", "intel", "enemy", "coins", "missionText" }) UnitBuilder.Part<Text>(end, text);
        UnitBuilder.Part<AnalyticsEventSender>(end, "analytic");
        UnitBuilder.Part<Animator>(end, "anim");
        return end;
    }

    static string Text(Component window, string field) =>
        window.GetComponentsInChildren<Text>().First(t => t.name == field).text;

    [Fact]
    public void ClearingALevelSavesItsStarsUnlocksTheNextAndShowsTheResult()
    {
        var game = UnitBuilder.Level("boss 1", GameplayController.LevelType.Boss);
        UnitBuilder.Unit("Player", Vector3.zero, true);
        var end = EndWindow();
        var rate = UnitBuilder.Window<BaseUIDialogWindow>(96);
        int interstitials = 0;
        GameplayEventsManager.SingleCallBack onAd = onClose => interstitials++;
        GameplayEventsManager.showInterstitialE += onAd;
        Engine.Run(30, 0.5f);

        // BossOutro ends the level so.
        GameplayEventsManager.OnFinish();
        GameplayEventsManager.OnSetActiveFinish(true);
        Assert.Equal(0, Time.timeScale);
        Assert.True(end.isShown);
        Assert.All(new[] { "complete", "intel", "timeLimit" }, key => Assert.True(MadLevelProfile.GetLevelBoolean("boss 1", key, false)));
        Assert.Equal(3, end.GetComponentsInChildren<Transform>().Count(t => t.name == "Star" && t.gameObject.activeSelf));
        Assert.False(MadLevelProfile.IsLocked("2-1"));
        Assert.True(PlayerData.hasWait);
        Assert.Equal(("YOUR_ACHIEVEMENT_ID_KEEP_EVERYONE_ALIVE", 100.0), GooglePlayGames.PlayGamesPlatform.Instance.Reported.Single());
        Assert.Equal(new[] { "Mission boss 1", "0/0", "00:30", "0" }, new[] { "missionText", "intel", "resultTime", "coins" }.Select(f => Text(end, f)));
        var sent = Fentaza.Analytics.TTAnalytics.Sent.Last();
        Assert.Equal(("endPlay", 3, 30), (sent.name, sent.data["starEarned"], sent.data["durationPlay"]));

        // A first clear retries at once; the second opens the rate prompt, and moving on asks for an interstitial.
        end.Retry();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("boss 1", SceneManager.GetActiveScene().name);
        new GameObject("UIController").AddComponent<UIController>();
        new GameObject("GameplayController").AddComponent<GameplayController>();
        UnitBuilder.Unit("Player", Vector3.zero, true);
        end = EndWindow();
        rate = UnitBuilder.Window<BaseUIDialogWindow>(96);
        Engine.Step();
        GameplayEventsManager.OnFinish();
        GameplayEventsManager.OnSetActiveFinish(true);
        Assert.True(rate.isShown);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        end.NextLevel();
        GameplayEventsManager.showInterstitialE -= onAd;
        Assert.Equal(1, interstitials);
        Assert.Equal(0, Time.timeScale);
    }

    static T Pickup<T>() where T : BasePickable
    {
        var pickup = new GameObject(typeof(T).Name).AddComponent<T>();
        pickup.isCollected = new UniRx.BoolReactiveProperty();
        return pickup;
    }

    [Fact]
    public void TheHudShowsTheMissionsIntelsLitAsFoundAndTheBossBarOnTheBoss()
    {
        var game = UnitBuilder.Level("1-1");
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        var icons = Enumerable.Range(0, 5).Select(i => UnitBuilder.Child(hud.gameObject, "Intel", Vector3.zero).AddComponent<IntelIcon>()).ToArray();
        var lit = icons.Select(icon => UnitBuilder.Part(icon, "lit")).ToArray();
        Engine.Wire(hud, "intels", icons);
        var bossBar = UnitBuilder.Part(hud, "bossBar");
        bossBar.SetActive(false);
        foreach (var l in lit) l.SetActive(false);
        var intels = Enumerable.Range(0, 2).Select(i => Pickup<CollectibleItem>()).ToArray();
        Engine.Step();
        Assert.Equal(new[] { true, true, true, false, false }, icons.Select(i => i.gameObject.activeSelf));

        intels[0].OnCollide();
        intels[0].OnCollide();
        intels[1].OnCollide();
        Assert.Equal(2, game.getIntels);
        Assert.Equal(new[] { true, true, false }, lit.Take(3).Select(l => l.activeSelf));

        GameplayEventsManager.OnBoss();
        Assert.True(bossBar.activeSelf);
        Assert.DoesNotContain(icons, i => i.gameObject.activeSelf);
    }

    [Fact]
    public void TheStarsFollowTheMissionAndTheClockStopsWhilePausedOrFinished()
    {
        var game = UnitBuilder.Level("1-1");
        var coin = Pickup<CoinItem>();
        UnitBuilder.Part<Animator>(coin, "coinAnimator");
        var intel = Pickup<CollectibleItem>();
        Engine.Step();
        coin.OnCollide();
        intel.OnCollide();
        Engine.Run(170, 0.5f);
        game.PauseGame();
        Engine.Step(60);
        Assert.Equal(170, game.totalGamePlay);
        game.PauseGame();
        Assert.Equal((10, 1, 1), (game.coins, game.getStarsCount, game.getIntels));
        Assert.True(game.getStars[PlayerData.timeLimitKey]);

        Engine.Run(20, 0.5f);
        GameplayEventsManager.OnFinish();
        game.PauseGame();
        Engine.Run(20, 0.5f);
        Assert.Equal(GameplayController.GameState.Finish, game.gameState);
        Assert.Equal("03:10", game.totalTime);
        Assert.Equal(new[] { true, false, false }, game.getStars.Values);
    }
}
