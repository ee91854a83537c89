/*
 * Breaks props with real punches from a hero at the origin and checks their damage animations,
 * sounds, hit effects, drops and removal, along with pooled reuse and a vending prop's ad prompt.
 * The constructor lays a floor and builds the hero and a 10-damage punch that every test shares;
 * Prop builds a crate and Punch lands one hit.
 */
using System;
using System.Linq;
using Solvorio.Gameplay;
using UnityEngine;
using Xunit;

public class HitableTests : World
{
    readonly Unit hero;
    readonly AttackInfo punch;

    public HitableTests()
    {
        UnitBuilder.Floor(0);
        hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(10));
    }

    /// <summary>
    /// Builds a crate 3 units right of the hero, tagged as an ad-prompt prop when isPromptAds is
    /// set, and sets its private fields by name through Engine.Wire, with damage limits of 3 and 2.
    /// Health is set last, on its reactive value.
    /// </summary>
    static BaseHitable Prop(int health, bool isPromptAds, params HitablePickableType[] drops)
    {
        var go = UnitBuilder.Box(new GameObject("Crate"), new Vector3(4, 8, 2), isPromptAds ? TagNames.HitablePrompt : TagNames.Hitable);
        go.transform.position = new Vector3(3, 0, 0);
        var prop = go.AddComponent<BaseHitable>();
        Engine.Wire(prop, "hitableAnimator", go.AddComponent<Animator>());
        Engine.Wire(prop, "hitableCollider", go.GetComponent<BoxCollider>());
        Engine.Wire(prop, "isPromptAds", isPromptAds);
        Engine.Wire(prop, "heavyDamageLimit", 3);
        Engine.Wire(prop, "lightDamageLimit", 2);
        Engine.Wire(prop, "hitSound", "crateHit");
        Engine.Wire(prop, "destroyedSound", "crateBreak");
        Engine.Wire(prop, "maxPickable", 2);
        Engine.Wire(prop, "hitablePickableType", drops);
        prop.hitableHealth.Value = health;
        return prop;
    }

    void Punch()
    {
        // The attack is held for one step so it can land, then cleared and stepped again, so each
        // call counts as one hit.
        hero.attackInfoHolder.ActivateAttack(punch);
        Engine.Step();
        hero.attackInfoHolder.DectivateAttack(punch);
        Engine.Step();
    }

    [Fact]
    public void APropGoesThroughItsDamageStatesThenBreaksDropsItsPickupAndIsGone()
    {
        Resources.Add("Pickable/Health", Engine.Prefab(UnitBuilder.Pickup<HealthItem>("Health", Vector3.zero)));
        UnitBuilder.EffectPool("Hit_Punch");
        var prop = Prop(4, false, new HitablePickableType { pickableType = Pickable.Health, pickableProbability = 1 });
        Engine.Wire(prop.gameObject.AddComponent<HitFX>(), "thisObjType", HitObjType.Props);
        Engine.Step();

        for (int i = 0; i < 4; i++) Punch();
        // With health 4 and limits 3 and 2, the expected order is Hit and HeavyDamage on the first
        // punch, Hit and LightDamage on the second, Hit alone on the third, and Destroyed with no
        // Hit on the fourth; the sounds are three hits and then one break.
        Assert.Equal(new[] { "Hit", "HeavyDamage", "Hit", "LightDamage", "Hit", "Destroyed" }, prop.GetComponent<Animator>().Triggers);
        Assert.Equal(new[] { "crateHit", "crateHit", "crateHit", "crateBreak" }, AudioController.Played);
        Assert.Equal(4, UnitBuilder.Spawned.At.Count);
        // The crate was given a size of (4, 8, 2), so all four hit effects are expected near its
        // top.
        Assert.All(UnitBuilder.Spawned.At, fx => Assert.InRange(fx.at.y, 7.5f, 9f));
        Assert.False(prop.GetComponent<BoxCollider>().enabled);
        Engine.Run(0.3f);
        var drop = UnityEngine.Object.FindObjectOfType<HealthItem>();
        // 0.3 s after the break, the health drop has moved left of the crate, toward the hero, and
        // above y 3.
        Assert.True(drop.transform.position.x < 3 && drop.transform.position.y > 3);
        Engine.Run(0.8f);
        // Unity's bool conversion is false for a destroyed object, so 1.1 s after the break the
        // prop is gone.
        Assert.False(prop);
    }

    [Fact]
    public void APooledPropBrokenAgainRollsOnItsOwnWeights()
    {
        Resources.Add("Pickable/Health", Engine.Prefab(UnitBuilder.Pickup<HealthItem>("Health", Vector3.zero)));
        var prefab = Engine.Prefab(Prop(1, false, new HitablePickableType { pickableType = Pickable.None, pickableProbability = 1 },
            new HitablePickableType(), new HitablePickableType(), new HitablePickableType()));
        ObjectPool.CreatePool(prefab);
        // Each round spawns the crate from the pool, restores health 1 and the collider so it
        // starts unbroken, and breaks it with one punch. A Health prefab sits in Resources, so any
        // Health roll would be found, and none may appear in four rounds.
        for (int i = 0; i < 4; i++)
        {
            var prop = prefab.Spawn(new Vector3(3, 0, 0));
            prop.hitableHealth.Value = 1;
            prop.GetComponent<BoxCollider>().enabled = true;
            Engine.Step();
            Punch();
            Assert.False(prop.GetComponent<BoxCollider>().enabled);
            Engine.Run(0.3f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<HealthItem>());
            Engine.Run(1);
        }
    }

    [Fact]
    public void AVendingPropAsksBreaksAfterTheAdOrAtOnceForPremiumAndPlayGoesOnAfterTheVideoOrItsAlert()
    {
        // Vending needs these singletons and a text table whose two IDs give the prompt and the
        // failed-video alert.
        new PlayerData();
        new UpgradeController();
        new GameObject("UIText").AddComponent<UITextController>().uiTextAsset =
            new TextAsset("[{\"ID\":\"WatchAdsToGetItem\",\"En\":\"Watch an ad?\"},{\"ID\":\"VideoNotFound\",\"En\":\"No video\"}]");
        new GameObject("Gameplay").AddComponent<GameplayController>();
        new GameObject("Ads").AddComponent<AdsController>();
        Resources.Add("Pickable/Health", Engine.Prefab(UnitBuilder.Pickup<HealthItem>("Health", Vector3.zero)));
        var vending = Prop(1, true, new HitablePickableType { pickableType = Pickable.Health, pickableProbability = 1 });
        var asked = new System.Collections.Generic.List<(string text, Action yes, Action no)>();
        Action<string, Action, Action> onConfirm = (text, yes, no) => asked.Add((text, yes, no));
        UIEvent.showConfirmationE += onConfirm;
        Engine.Step();

        // First punch: the prompt pauses play, and declining resumes it. Second punch: accepting
        // with no video ready shows the alert, and closing it resumes play.
        Punch();
        Assert.Equal("Watch an ad?", asked.Single().text);
        Assert.Equal(0, Time.timeScale);
        asked[0].no();
        Assert.Equal(1, Time.timeScale);
        Punch();
        asked[1].yes();
        Alerts.Single(a => a.message == "No video").onClose();
        Assert.Equal(1, Time.timeScale);
        Punch();
        // Third punch: with a video ready, accepting breaks the prop and sends incentAds with
        // source VENDING.
        Fentaza.Ads.TTAds.RewardedVideo.SetReady(true);
        asked[2].yes();
        Assert.Contains("Destroyed", vending.GetComponent<Animator>().Triggers);
        Assert.Equal("VENDING", Fentaza.Analytics.TTAnalytics.Sent.Single(e => e.name == "incentAds").data["source"]);
        Assert.Equal(1, Time.timeScale);
        Engine.Run(0.3f);
        Assert.True(UnityEngine.Object.FindObjectOfType<HealthItem>().transform.position.y > 3);

        var premium = Prop(1, true);
        // A fresh PlayerData reads the premium key; the punch then breaks the prop with no fourth
        // prompt and sets timeScale back to 1 from the 0 set here.
        PlayerPrefs.SetInt(PlayerData.premiumKey, 0);
        new PlayerData();
        Engine.Step();
        Time.timeScale = 0;
        Punch();
        UIEvent.showConfirmationE -= onConfirm;
        PlayerPrefs.DeleteKey(PlayerData.premiumKey);
        new PlayerData();
        Assert.Equal(3, asked.Count);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("Destroyed", premium.GetComponent<Animator>().Triggers);
    }
}
