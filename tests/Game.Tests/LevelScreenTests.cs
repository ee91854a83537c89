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

    [Fact]
    public void TheBriefingShowsTheMissionAndStartPaysForTheLoadoutAndLoadsTheLevel()
    {
        var boot = FirstScene.Build();
        Engine.Step();
        SceneManager.LoadScene("Map");
        UIContext.Store("levelSelect", "2-1");
        UIContext.Store("levelStars", 2);
        MadLevelProfile.SetLevelBoolean("2-1", "timeLimit", true);
        var preload = UnitBuilder.Window<PreloadWindow>();
        var title = UnitBuilder.Part<Text>(preload, "level");
        var stars = Enumerable.Range(0, 3).Select(i => UnitBuilder.Toggle(preload.gameObject)).ToArray();
        Engine.Wire(preload, "stars", stars);
        var rows = new[] { "completeMission", "intelMission", "timeMission" }.Select(r => UnitBuilder.Mission(preload, r)).ToArray();
        var element = Engine.Prefab(new GameObject("Weapon").AddComponent<LoadoutElement>());
        UnitBuilder.Part<Image>(element, "icon");
        UnitBuilder.Part<Text>(element, "priceText");
        UnitBuilder.Part<Toggle>(element, "btn");
        var list = new GameObject("Loadout").AddComponent<ListGenerator>();
        Engine.Wire(list, "prefab", element);
        var loadout = list.gameObject.AddComponent<LoadOutController>();
        Engine.Wire(loadout, "listGenerator", list);
        Engine.Wire(loadout, "weapons", new System.Collections.Generic.List<LoadoutItem> {
            new LoadoutItem { weapon = Solvorio.Gameplay.WeaponType.GUN, price = 300 }, new LoadoutItem { weapon = Solvorio.Gameplay.WeaponType.LAUNCHER, price = 800 } });
        Engine.Step();
        Engine.Step();

        preload.Show();
        Assert.Equal("Mission 2-1", title.text);
        Assert.Equal(new[] { true, true, false }, stars.Select(s => s.isOn));
        Assert.Equal(new[] { "off", "off", "Finish the mission under 03:00on" }, rows.Select(UnitBuilder.Seen));
        var weapons = list.GetComponentsInChildren<LoadoutElement>();
        Assert.Equal(new[] { "300", "800" }, weapons.Select(w => w.GetComponentInChildren<Text>().text));

        // The player taps the gun: what is left no longer buys the launcher.
        weapons[0].GetComponentInChildren<Toggle>().isOn = true;
        weapons[0].BuyLoadout(true);
        Assert.False(weapons[1].GetComponentInChildren<Toggle>().interactable);

        preload.StartLevel();
        Assert.Equal(700, (int)PlayerData.currentCoin);
        boot.LoadingFull.SendMessage("StartLoadingFinish");
        Assert.Equal("2-1", SceneManager.GetActiveScene().name);
        Assert.Equal(Solvorio.Gameplay.WeaponType.GUN, UIContext.Get<System.Collections.Generic.List<LoadoutItem>>("weaponItems").Single().weapon);
    }

    [Fact]
    public void TheLockedLevelCountsDownAndUnlocksAtZeroOrWithPremium()
    {
        FirstScene.Build();
        Engine.Step();
        SceneManager.LoadScene("Map");
        UIContext.Store("levelSelect", "2-1");
        PlayerData.SetupWaitTime(2);
        var locked = UnitBuilder.Window<LockedWindow>();
        var time = UnitBuilder.Part<Text>(locked, "timeText");
        var title = UnitBuilder.Part<Text>(locked, "levelName");
        Engine.Step();
        locked.Show();
        Engine.Step();
        Assert.Equal(("Mission 2-1", "00:00:01"), (title.text, time.text));
        Engine.Run(2);
        Assert.Equal("Level unlocked", time.text);
        Assert.False(PlayerData.hasWait);

        // The unpaid store changes nothing; a paid premium unlocks and closes.
        locked.BuyPremium();
        Assert.True(locked.isShown);
        Assert.False(PlayerData.premium);
        Touchten.IAP.TTIAP.AllowPurchase("com.miritor.premium");
        locked.BuyPremium();
        Assert.True(PlayerData.premium);
        Assert.False(locked.isShown);
    }

    [Fact]
    public void DebugPanelsFollowTheirEventsAndReviveDebugRevivesAtTheCheckpointOrReloads()
    {
        var game = UnitBuilder.Level("1-1");
        UnitBuilder.Unit("Player", Vector3.zero, true);
        var ui = new GameObject("UIManagerDebug").AddComponent<UIManagerDebug>();
        var panels = new[] { "Pause", "Dead", "Finish" }.Select(p => UnitBuilder.Part(UnitBuilder.Part<PauseWindowDebug>(ui, p), "window")).ToArray();
        foreach (var panel in panels) panel.SetActive(false);
        var revive = new GameObject("Revive").AddComponent<ReviveDebug>();
        Engine.Wire(revive, "sceneID", SceneManager.GetActiveScene().buildIndex);
        var checkpoint = Pickup<CheckpointItem>();
        Engine.Wire(checkpoint, "checkpointSpawnPosition", UnitBuilder.Child(checkpoint.gameObject, "Spawn", Vector3.right).transform);
        Engine.Step();

        GameplayEventsManager.OnSetActivePause(true);
        GameplayEventsManager.OnSetActiveDead(true);
        Assert.Equal(new[] { true, true, false }, panels.Select(p => p.activeSelf));
        Time.timeScale = 0;
        checkpoint.OnCollide();
        revive.OnRevive();
        Assert.Equal((1f, false, 1), (Time.timeScale, panels[1].activeSelf, game.revivecount));

        // A player who reached no checkpoint restarts the level.
        UnitBuilder.Unit("Player", Vector3.zero, true);
        Engine.Step();
        revive.OnRevive();
        Assert.True(revive == null);
        Assert.Equal("1-1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelTrackerSendsALevelScenesStartTwoSecondsAfterItLoads()
    {
        var tracker = new GameObject("LevelTracker").AddComponent<LevelTracker>();
        Object.DontDestroyOnLoad(tracker.gameObject);
        Engine.Step();
        SceneManager.LoadScene("Map");
        SceneManager.LoadScene("Level_2");
        Engine.Run(1.9f);
        Assert.Empty(Fentaza.Analytics.TTAnalytics.Sent);
        Engine.Run(0.2f);
        var sent = Fentaza.Analytics.TTAnalytics.Sent.Single();
        Assert.Equal(("startPlay", "Level_2"), (sent.name, sent.data["levelID"]));
    }
}
