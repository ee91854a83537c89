/*
 * Runs the level's screens end to end: pausing, the level-clear result and rate prompt, the HUD's
 * intels, stars and clock, the map briefing with its paid loadout, the locked-level countdown,
 * revive offers on death, debug panels, and start-of-level analytics. Helpers build the windows a
 * scene holds, pickups with their own collected state, and a booted map with 2-1 selected. Several
 * tests reload a scene and then rebuild its controllers and windows before going on. Premium
 * status, coins and video readiness decide which path a window takes.
 */
using System.Collections.Generic;
using System.Linq;
using Fentaza.Analytics;
using MadLevelManager;
using Solvorio.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelScreenTests : World
{
    [Fact]
    public void BackOpensThePauseWindowWithTheMissionAndPausesTheGame()
    {
        var game = UnitBuilder.Level("1-1");
        // Only the intel mission of 1-1 is marked done, so the mission rows read off, on, off.
        MadLevelProfile.SetLevelBoolean("1-1", "intel", true);
        var pause = UnitBuilder.Window<PauseWindow>();
        var anim = UnitBuilder.Part<Animator>(pause, "anim");
        var title = UnitBuilder.Part<Text>(pause, "lvlText");
        var time = UnitBuilder.Part<Text>(pause, "timeMission");
        var rows = new[] { "complete", "intel", "timeLimit" }.Select(r => UnitBuilder.Mission(pause, r)).ToArray();
        Engine.Step();
        Assert.Equal(("Mission 1-1", "Finish the mission under 03:00"), (title.text, time.text));
        Assert.Equal(new[] { "off", "on", "off" }, rows.Select(UnitBuilder.Seen));

        // Back toggles the pause window: the first press shows it with a show trigger and pauses
        // at timeScale 0, and the second hides it and resumes at 1.
        UnitBuilder.Back();
        Assert.Equal((true, "show", GameplayController.GameState.Pause, 0f), (pause.isShown, anim.Triggers.Single(), game.gameState, Time.timeScale));
        UnitBuilder.Back();
        Assert.Equal((false, GameplayController.GameState.Play, 1f), (pause.isShown, game.gameState, Time.timeScale));
    }

    [Fact]
    public void UIEventsPauseResumeAndReviveTheLevelAndFinishIsLeftToItsOwnEvent()
    {
        var game = UnitBuilder.Level("1-1");
        GameplayEventsManager.HandleUIEvent(UIEvents.Pause);
        Assert.Equal((GameplayController.GameState.Pause, 0f), (game.gameState, Time.timeScale));
        // HandleUIEvent is expected to leave Finish to OnFinish, so Resume and Revive still bring
        // back play at timeScale 1 and count one revive.
        GameplayEventsManager.HandleUIEvent(UIEvents.Finish);
        GameplayEventsManager.HandleUIEvent(UIEvents.Resume);
        GameplayEventsManager.HandleUIEvent(UIEvents.Revive);
        Assert.Equal((GameplayController.GameState.Play, 1f, 1), (game.gameState, Time.timeScale, game.revivecount));
    }

    /// <summary>The level-clear window and the rate prompt (window 96), as the level's canvas holds them.</summary>
    static (EndWindow, BaseUIDialogWindow) EndWindow()
    {
        UnitBuilder.Unit("Player", Vector3.zero, true);
        var end = UnitBuilder.Window<EndWindow>();
        // Three children named Star are wired as the window's stars, and the result is later
        // checked by counting the active ones by name.
        Engine.Wire(end, "stars", Enumerable.Range(0, 3).Select(i => UnitBuilder.Child(end.gameObject, "Star", Vector3.zero)).ToArray());
        foreach (var part in new[] { "success", "failed", "quitBtn", "nextBtn", "rewardBtn", "mission" }) UnitBuilder.Part(end, part);
        // The texts are added in the order the later text check reads them: mission, intel, time,
        // coins, enemies.
        foreach (var text in new[] { "missionText", "intel", "resultTime", "coins", "enemy" }) UnitBuilder.Part<Text>(end, text);
        UnitBuilder.Part<AnalyticsEventSender>(end, "analytic");
        UnitBuilder.Part<Animator>(end, "anim");
        return (end, UnitBuilder.Window<BaseUIDialogWindow>(96));
    }

    [Fact]
    public void ClearingALevelSavesItsStarsUnlocksTheNextAndShowsTheResult()
    {
        UnitBuilder.Level("boss 1", GameplayController.LevelType.Boss);
        var (end, rate) = EndWindow();
        int interstitials = 0;
        GameplayEventsManager.SingleCallBack onAd = onClose => interstitials++;
        GameplayEventsManager.showInterstitialE += onAd;
        // Thirty seconds in half-second steps reach the boss outro's dialog, which is then
        // skipped.
        Engine.Run(30, 0.5f);
        Assert.True(DialogController.Instance.IsDialog(false));
        DialogController.Instance.SkipDialog();
        Engine.Step();

        // BossOutro ends the level so, after its dialog.
        GameplayEventsManager.OnFinish();
        GameplayEventsManager.OnSetActiveFinish(true);
        // Finishing pauses at timeScale 0, shows the result, unlocks 2-1 and sets
        // PlayerData.hasWait.
        Assert.Equal((0f, true, false, true), (Time.timeScale, end.isShown, MadLevelProfile.IsLocked("2-1"), (bool)PlayerData.hasWait));
        // With 0/0 intel and 00:30 shown below, all three mission properties are saved and three
        // stars are shown.
        Assert.Equal(3, new MadLevelQuery().SelectProperty("complete", "intel", "timeLimit").CountEnabled());
        Assert.Equal(3, end.GetComponentsInChildren<Transform>().Count(t => t.name == "Star" && t.gameObject.activeSelf));
        Assert.Equal("YOUR_ACHIEVEMENT_ID_KEEP_EVERYONE_ALIVE", GooglePlayGames.PlayGamesPlatform.Instance.Reported.Single().id);
        Assert.Equal(new[] { "Mission boss 1", "0/0", "00:30", "0", "" }, end.GetComponentsInChildren<Text>().Select(t => t.text));
        var sent = TTAnalytics.Sent.Last();
        // The last analytics event is endPlay, with 3 stars and 30 s of play.
        Assert.Equal(("endPlay", 3, 30), (sent.name, sent.data["starEarned"], sent.data["durationPlay"]));

        // A first clear retries at once; the second opens the rate prompt, and moving on asks for an interstitial.
        end.Retry();
        // The retry resumes time and reloads the boss scene, so the test rebuilds the scene's
        // controllers and windows before finishing again.
        Assert.Equal((1f, "Chapter_1_Boss"), (Time.timeScale, SceneManager.GetActiveScene().name));
        new GameObject("UIController").AddComponent<UIController>();
        new GameObject("GameplayController").AddComponent<GameplayController>();
        (end, rate) = EndWindow();
        Engine.Step();
        GameplayEventsManager.OnFinish();
        GameplayEventsManager.OnSetActiveFinish(true);
        end.NextLevel();
        // Moving on from the second clear shows window 96, saves RateUs as 1, asks for one
        // interstitial and leaves time paused.
        Assert.Equal((true, 1, 1, 0f), (rate.isShown, PlayerPrefs.GetInt("RateUs"), interstitials, Time.timeScale));

        // A premium player retries twice with no interstitial.
        PlayerData.BuyPremium();
        // Each round rebuilds the reloaded scene and finishes again; a premium retry asks for no
        // interstitial, so the count stays at 1.
        for (int i = 0; i < 2; i++)
        {
            new GameObject("UIController").AddComponent<UIController>();
            new GameObject("GameplayController").AddComponent<GameplayController>();
            (end, rate) = EndWindow();
            Engine.Step();
            GameplayEventsManager.OnSetActiveFinish(true);
            end.Retry();
        }
        GameplayEventsManager.showInterstitialE -= onAd;
        Assert.Equal((1, 1f), (interstitials, Time.timeScale));
    }

    static T Pickup<T>() where T : BasePickable
    {
        var pickup = new GameObject(typeof(T).Name).AddComponent<T>();
        // Each pickup gets its own fresh isCollected property before use.
        pickup.isCollected = new UniRx.BoolReactiveProperty();
        return pickup;
    }

    static CheckpointItem Checkpoint(Vector3 at)
    {
        var checkpoint = Pickup<CheckpointItem>();
        // The spawn point is a child placed at the given point and wired as the checkpoint's spawn
        // transform.
        Engine.Wire(checkpoint, "checkpointSpawnPosition", UnitBuilder.Child(checkpoint.gameObject, "Spawn", at).transform);
        return checkpoint;
    }

    [Fact]
    public void TheHudLightsTheIntelsFoundTheBossBarReplacesThemAndTheStarsAndClockFollowTheMission()
    {
        var game = UnitBuilder.Level("1-1");
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        var icons = Enumerable.Range(0, 5).Select(i => UnitBuilder.Child(hud.gameObject, "Intel", Vector3.zero).AddComponent<IntelIcon>()).ToArray();
        var lit = icons.Select(icon => UnitBuilder.Part(icon, "lit", false)).ToArray();
        Engine.Wire(hud, "intels", icons);
        var bossBar = UnitBuilder.Part(hud, "bossBar", false);
        var coin = Pickup<CoinItem>();
        UnitBuilder.Part<Animator>(coin, "coinAnimator");
        var intels = new[] { Pickup<CollectibleItem>(), Pickup<CollectibleItem>() };
        Engine.Step();
        // Level 1-1 is expected to show three of the five intel icons.
        Assert.Equal(new[] { true, true, true, false, false }, icons.Select(i => i.gameObject.activeSelf));

        // The one coin is expected to add 10; the second collide with the same intel adds nothing,
        // so two intels light the first two icons.
        coin.OnCollide();
        intels[0].OnCollide();
        intels[0].OnCollide();
        intels[1].OnCollide();
        Assert.Equal(new[] { true, true, false }, lit.Take(3).Select(l => l.activeSelf));
        // 170 s of play is followed by 60 steps paused between two PauseGame calls; paused time is
        // not counted, so play time stays at 170 and the 03:00 time star still holds.
        Engine.Run(170, 0.5f);
        game.PauseGame();
        Engine.Step(60);
        game.PauseGame();
        Assert.Equal((170, 10, 2, 1), (game.totalGamePlay, game.coins, game.getIntels, game.getStarsCount));
        Assert.True(game.getStars[PlayerData.timeLimitKey]);

        // 20 more seconds bring play to 190 s, past 03:00. After OnFinish the clock stops at 03:10
        // even with 20 more seconds run, and only one star value stays true.
        Engine.Run(20, 0.5f);
        GameplayEventsManager.OnFinish();
        game.PauseGame();
        Engine.Run(20, 0.5f);
        Assert.Equal((GameplayController.GameState.Finish, "03:10"), (game.gameState, game.totalTime));
        Assert.Equal(new[] { true, false, false }, game.getStars.Values);

        // The boss event shows its bar and hides every intel icon.
        GameplayEventsManager.OnBoss();
        Assert.True(bossBar.activeSelf);
        Assert.DoesNotContain(icons, i => i.gameObject.activeSelf);
    }

    static FirstScene Map()
    {
        // Boots the first scene, registers the levels and loads the map with 2-1 stored as
        // levelSelect, which the map's windows read.
        var boot = FirstScene.Build();
        Engine.Step();
        UnitBuilder.Levels();
        SceneManager.LoadScene("Map");
        UIContext.Store("levelSelect", "2-1");
        return boot;
    }

    [Fact]
    public void TheBriefingShowsTheMissionAndStartPaysForTheLoadoutAndLoadsTheLevel()
    {
        var boot = Map();
        // Two stored stars turn on the first two toggles; only the time mission of 2-1 is marked
        // done.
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
        Engine.Wire(loadout, "weapons", new List<LoadoutItem> { new LoadoutItem { weapon = WeaponType.UZI, ammo = 30, price = 300 },
            new LoadoutItem { price = 800 }, new LoadoutItem { weapon = WeaponType.SHOTGUN, ammo = 6, price = 400 } });
        Engine.Step();
        Engine.Step();

        preload.Show();
        Assert.Equal("Mission 2-1", title.text);
        Assert.Equal(new[] { true, true, false }, stars.Select(s => s.isOn));
        Assert.Equal(new[] { "off", "off", "Finish the mission under 03:00on" }, rows.Select(UnitBuilder.Seen));
        var weapons = list.GetComponentsInChildren<LoadoutElement>();
        Assert.Equal(new[] { "300", "800", "400" }, weapons.Select(w => w.GetComponentInChildren<Text>().text));

        // The player taps the uzi: what is left no longer buys the 800 one, and buys the shotgun.
        weapons[0].GetComponentInChildren<Toggle>().isOn = true;
        // A balance that ends at 300 after paying 300 and 400 started at 1000; after the uzi, 700
        // is left, which is below 800, so that toggle is disabled while 400 still buys the
        // shotgun.
        weapons[0].BuyLoadout(true);
        Assert.False(weapons[1].GetComponentInChildren<Toggle>().interactable);
        weapons[2].GetComponentInChildren<Toggle>().isOn = true;
        weapons[2].BuyLoadout(true);

        // Starting pays for the loadout and loads the level once the loading screen reports it is
        // done.
        preload.StartLevel();
        boot.LoadingFull.SendMessage("StartLoadingFinish");
        Assert.Equal((300, "Chapter_2_Level_1", "2-1"), ((int)PlayerData.currentCoin, SceneManager.GetActiveScene().name, MadLevel.currentLevelName));

        // The hero starts with his own gun and the bought weapons, SWITCH going to the next.
        UnitBuilder.Bullet<Bullet>("UZI");
        UnitBuilder.Bullet<Bullet>("SHOTGUN");
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        UnitBuilder.Weapon(hero, WeaponType.GUN, 10);
        Engine.Step();
        // The bought weapons follow the hero's own gun in loadout order, each with the ammo its
        // row gave.
        Assert.Equal(new[] { "GUN 10", "UZI 30", "SHOTGUN 6" }, hero.attackInfoHolder.weapon.Select(w => w.type + " " + w.ammo));
        hero.attackInfoHolder.SwitchWeapon();
        Assert.Equal(WeaponType.UZI, hero.attackInfoHolder.GetCurrentWeaponType());
    }

    [Fact]
    public void TheLockedLevelCountsDownAndUnlocksAtZeroOrWithPremium()
    {
        Map();
        PlayerData.SetupWaitTime(2);
        var locked = UnitBuilder.Window<LockedWindow>();
        var time = UnitBuilder.Part<Text>(locked, "timeText");
        var title = UnitBuilder.Part<Text>(locked, "levelName");
        Engine.Step();
        locked.Show();
        Engine.Step();
        // The wait's start is kept to the second, so up to a second has passed already.
        Assert.Equal(("Mission 2-1", "00:00:0"), (title.text, time.text.Remove(7)));
        // After 2 s the wait is over: the text reads Level unlocked and hasWait is cleared.
        Engine.Run(2);
        Assert.Equal(("Level unlocked", false), (time.text, (bool)PlayerData.hasWait));
        // A later lock counts down again.
        locked.Close();
        PlayerData.SetupWaitTime(60);
        locked.Show();
        Engine.Step();
        // With a 60 s wait and a second or less gone, the text reads 00:00:5 followed by the last
        // digit.
        Assert.StartsWith("00:00:5", time.text);

        // The unpaid store changes nothing; a paid premium unlocks and closes.
        locked.BuyPremium();
        Assert.Equal((true, false), (locked.isShown, (bool)PlayerData.premium));
        // Once the store allows the premium product, buying sets premium, unlocks the level and
        // closes the window.
        Touchten.IAP.TTIAP.AllowPurchase("com.miritor.premium");
        locked.BuyPremium();
        Engine.Step();
        Assert.Equal((false, true, "Level unlocked"), (locked.isShown, (bool)PlayerData.premium, time.text));
    }

    [Fact]
    public void AWatchedVideoTakesThirtyMinutesOffTheLock()
    {
        Map();
        new GameObject("AdsController").AddComponent<AdsController>();
        PlayerData.SetupWaitTime(3600);
        var locked = UnitBuilder.Window<LockedWindow>();
        var time = UnitBuilder.Part<Text>(locked, "timeText");
        UnitBuilder.Part<Text>(locked, "levelName");
        Engine.Step();
        locked.Show();
        // With a video ready, watching takes 1800 s off the 3600 s wait, leaving at most 1800 s,
        // shown as 00:29:5 and a digit.
        Fentaza.Ads.TTAds.RewardedVideo.SetReady(true);
        locked.WatchAds();
        Engine.Step();
        Assert.StartsWith("00:29:5", time.text);
        Assert.InRange((float)PlayerData.waitTimeLeft, 1790, 1800);
        // The alert and the analytics source both name the shortening.
        Assert.Equal((Text(UITextType.TimeReduced30Minutes), "SHORTEN_LOCKED_LEVEL"), (Alerts.Single().message, TTAnalytics.Sent.Last().data["source"]));
    }

    [Fact]
    public void OnDeathTheGameOverWindowOffersARevivePaidByVideoOrCoinsThatBringsTheHeroBack()
    {
        var game = UnitBuilder.Level("1-1");
        var hero = UnitBuilder.Unit("Hero", new Vector3(180, 0, 0), true);
        new GameObject("AdsController").AddComponent<AdsController>();
        var over = UnitBuilder.Window<GameOverWindow>();
        var buttons = new[] { "bossBtn", "coinBtn", "adsBtn" }.Select(b => UnitBuilder.Part(over, b, false)).ToArray();
        UnitBuilder.Part<Text>(over, "coinText");
        Engine.Step();
        // Raises a death and returns the name of the single revive button left active; Single
        // fails if none or more than one is shown.
        string Offer() { GameplayEventsManager.OnDead(); return buttons.Single(b => b.activeSelf).name; }

        // No ad ready: coins. The video revives only when it plays; a failed one leaves the coins.
        Assert.Equal("coinBtn", Offer());
        Fentaza.Ads.TTAds.RewardedVideo.SetReady(true);
        Assert.Equal("adsBtn", Offer());
        hero.health.Damage(100);
        // No checkpoint has been reached yet, so the revive restores 100 health in place at x 180.
        over.Revive();
        Assert.Equal((false, 1, 100, 180f), (over.isShown, game.revivecount, hero.health.health.Value, hero.transform.position.x));
        Fentaza.Ads.TTAds.RewardedVideo.SetReady(true, new System.Exception("Playback failed"));
        Assert.Equal("adsBtn", Offer());
        // The failed video keeps the window open, counts no revive and falls back to the coin
        // button.
        over.Revive();
        Assert.Equal((true, 1, "coinBtn"), (over.isShown, game.revivecount, buttons.Single(b => b.activeSelf).name));

        // Coins: the cost is taken and saved, and the hero is back at the checkpoint; short of it, the alert and no revive.
        Checkpoint(new Vector3(70, 5, 0)).OnCollide();
        hero.health.Damage(100);
        PlayerData.currentCoin = 100;
        // Reviving with 100 coins spends all 100, saves 0 to the coin pref and returns the hero to
        // the checkpoint's spawn point (70, 5, 0) with full health.
        over.ReviveUseCoin();
        Assert.Equal((false, 2, 0), (over.isShown, game.revivecount, PlayerData.GetInt("coin")));
        Assert.Equal((100, new Vector3(70, 5, 0)), (hero.health.health.Value, hero.transform.position));
        Assert.Equal("coinBtn", Offer());
        hero.health.Damage(100);
        // With 0 coins the alert shows, the window stays open and health stays at 0.
        over.ReviveUseCoin();
        Assert.Equal((true, 2, 0, Text(UITextType.NotEnoughCoin), 0), (over.isShown, game.revivecount, (int)PlayerData.currentCoin, Alerts.Last().message, hero.health.health.Value));

        // A premium player pays in coins even with an ad ready; a boss level revives for free.
        PlayerData.BuyPremium();
        Fentaza.Ads.TTAds.RewardedVideo.SetReady(true);
        Assert.Equal("coinBtn", Offer());
        game.levelType = GameplayController.LevelType.Boss;
        // On a boss level the boss button is offered, and its revive counts a third.
        Assert.Equal("bossBtn", Offer());
        over.ReviveBoss();
        Assert.Equal((false, 3), (over.isShown, game.revivecount));
    }

    [Fact]
    public void DebugPanelsFollowTheirEventsAndReviveDebugRevivesAtTheCheckpointOrReloads()
    {
        var game = UnitBuilder.Level("1-1");
        UnitBuilder.Unit("Player", Vector3.zero, true);
        var ui = new GameObject("UIManagerDebug").AddComponent<UIManagerDebug>();
        // Each debug panel gets a hidden window child; the Pause and Dead events show the first
        // two.
        var panels = new[] { "Pause", "Dead", "Finish" }.Select(p => UnitBuilder.Part(UnitBuilder.Part<PauseWindowDebug>(ui, p), "window", false)).ToArray();
        var revive = new GameObject("Revive").AddComponent<ReviveDebug>();
        Engine.Wire(revive, "sceneID", SceneManager.GetActiveScene().buildIndex);
        var checkpoint = Checkpoint(Vector3.right);
        Engine.Step();

        GameplayEventsManager.OnSetActivePause(true);
        GameplayEventsManager.OnSetActiveDead(true);
        Assert.Equal(new[] { true, true, false }, panels.Select(p => p.activeSelf));
        Time.timeScale = 0;
        checkpoint.OnCollide();
        // With a checkpoint reached, the revive resumes time, hides the dead panel and counts one
        // revive.
        revive.OnRevive();
        Assert.Equal((1f, false, 1), (Time.timeScale, panels[1].activeSelf, game.revivecount));

        // A player who reached no checkpoint restarts the level.
        UnitBuilder.Unit("Player", Vector3.zero, true);
        Engine.Step();
        revive.OnRevive();
        // revive == null uses Unity's destroyed-object check: reloading 1-1 removed it along with
        // the old scene.
        Assert.Equal((true, "1-1"), (revive == null, MadLevel.currentLevelName));
    }

    [Fact]
    public void LevelTrackerSendsALevelScenesStartTwoSecondsAfterItLoads()
    {
        FirstScene.Build();
        // The tracker is kept across loads, and the boot events are cleared so that only the
        // level's event is counted.
        Object.DontDestroyOnLoad(new GameObject("LevelTracker").AddComponent<LevelTracker>().gameObject);
        Engine.Step();
        TTAnalytics.Sent.Clear();
        SceneManager.LoadScene("Map");
        SceneManager.LoadScene("Level_2");
        Engine.Run(1.9f);
        Assert.Empty(TTAnalytics.Sent);
        Engine.Run(0.2f);
        // Only Level_2 sends, 2 s after it loads: nothing at 1.9 s and a single startPlay by 2.1
        // s, so the Map load sends nothing.
        Assert.Equal(("startPlay", "Level_2"), (TTAnalytics.Sent.Single().name, TTAnalytics.Sent.Single().data["levelID"]));
    }
}
