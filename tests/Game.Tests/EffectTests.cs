/*
 * These tests cover effects: hit sparks with floating damage and heal numbers, coin collection,
 * pooled preloading and timed despawn, animator-driven effects, the skeleton damage flash, a
 * one-time secret area, and the memory collector. Effects come from a SpawningPoolScript built by
 * UnitBuilder.EffectPool. UnitBuilder.Spawned.At records each spawned object with its position.
 * Tests check its order and contents.
 */
using System.Linq;
using Solvorio.Gameplay;
using TMPro;
using UnityEngine;
using Xunit;

public class EffectTests : World
{
    /// <summary>
    /// The pool's FloatingText prefab gets the text component and the behaviour that a spawned
    /// floating number needs.
    /// </summary>
    static void FloatingTextPrefab(DigitalRuby.Pooling.SpawningPoolScript pool)
    {
        var prefab = pool.Prefabs.Single(p => p.Key == "FloatingText").Prefab;
        prefab.AddComponent<TextMeshPro>();
        prefab.AddComponent<FloatingText>();
    }

    [Fact]
    public void AHealthDropSparksAndFloatsTheDamageInRedAndAHealInGreen()
    {
        FloatingTextPrefab(UnitBuilder.EffectPool("Hit_Punch", "FloatingText"));
        UnitBuilder.Floor(0);
        var enemy = UnitBuilder.Unit("Enemy", Vector3.zero, false);
        Engine.Wire(enemy.gameObject.AddComponent<HitFX>(), "thisObjType", HitObjType.Enemy);
        Engine.Wire(enemy.gameObject.AddComponent<FloatingTextFX>(), "objectHealth", enemy.health);
        var receiver = enemy.gameObject.AddComponent<PickItemReciever>();
        Engine.Wire(receiver, "health", enemy.health);
        var aid = UnitBuilder.Pickup<HealthItem>("Aid", new Vector3(40, 20, 0));
        Engine.Step();

        // The instant-kill box sits on the enemy at the origin and deals its full 100. The spark
        // spawns first, then the red number.
        var pit = UnitBuilder.Box(new GameObject("Pit"), new Vector3(4, 4, 4), TagNames.InstantKill);
        Engine.Step();
        var text = Object.FindObjectOfType<FloatingText>();
        var tmp = text.GetComponent<TextMeshPro>();
        Assert.Equal(("100", Color.red), (tmp.text, tmp.color));
        Assert.Equal(new[] { "Hit_Punch", "FloatingText" }, UnitBuilder.Spawned.At.Select(s => s.obj.name.Replace("(Clone)", "")));
        // The number starts at y 10 and has risen to 15 by 0.35 s, when it despawns.
        Assert.Equal(10, text.transform.position.y);
        Engine.Run(0.35f);
        Assert.False(text.gameObject.activeSelf);
        Assert.Equal(15, text.transform.position.y, 3);

        // The 20 heal reuses the same pooled text object and shows it green and scaled up. It is
        // the third spawn in all.
        UnitBuilder.Touch(aid);
        Assert.True(text.gameObject.activeSelf);
        Assert.Equal(("20", Color.green), (tmp.text, tmp.color));
        Assert.InRange(text.transform.localScale.x, 1, 1.5f);
        Assert.Equal(3, UnitBuilder.Spawned.At.Count);
    }

    [Fact]
    public void ACollectedCoinFloatsUpFadesOutAndShowsItsValueWithOneParticle()
    {
        var pool = UnitBuilder.EffectPool("FloatingText", "Particle_Collect");
        FloatingTextPrefab(pool);
        var coin = UnitBuilder.Pickup<CoinItem>("Coin", new Vector3(5, 0, 0));
        Engine.Wire(coin, "coinAnimator", coin.gameObject.AddComponent<Animator>());
        var sprite = UnitBuilder.Child(coin.gameObject, "Sprite", Vector3.zero).AddComponent<SpriteRenderer>();
        coin.gameObject.AddComponent<CoinTextFX>();
        coin.gameObject.AddComponent<CollectedParticleFX>().CollisionParticle = pool.Prefabs[1].Prefab;
        Engine.Step();

        // Nothing spawns before the coin is touched.
        Assert.Empty(UnitBuilder.Spawned.At);
        UnitBuilder.Touch(coin);
        Assert.Equal(new[] { "Particle_Collect(Clone)", "FloatingText(Clone)" }, UnitBuilder.Spawned.At.Select(s => s.obj.name));
        // The particle and the text both spawn at the coin's position.
        Assert.All(UnitBuilder.Spawned.At, s => Assert.True(s.at == new Vector3(5, 0, 0)));
        var tmp = Object.FindObjectOfType<TextMeshPro>();
        Assert.Equal(("+10", Color.yellow), (tmp.text, tmp.color));
        // After 0.6 s the coin is hidden, its sprite has faded to alpha 0 and it has floated up to
        // y 7.
        Engine.Run(0.6f);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(0, sprite.color.a);
        Assert.Equal(7, coin.transform.position.y, 3);
        coin.gameObject.SetActive(true);
        // Reactivating the coin resets its sprite to full alpha.
        Assert.Equal(1, sprite.color.a);
    }

    [Fact]
    public void PreloadedEffectsWaitInThePoolAndASpawnParticleGoesBackByTime()
    {
        var pool = UnitBuilder.EffectPool("Particle_Spawn");
        Engine.Wire(pool.Prefabs[0].Prefab.AddComponent<AutoDespawnByTime>(), "delayTime", 0.5f);
        pool.gameObject.AddComponent<PreloadFX>();
        // Within 1.1 s, PreloadFX spawns the effect once, at (500, 500, 500), and it sits inactive
        // in the pool.
        Engine.Run(1.1f);
        var (preloaded, at) = UnitBuilder.Spawned.At.Single();
        Assert.True(at == new Vector3(500, 500, 500));
        Assert.False(preloaded.activeSelf);

        var enemy = new GameObject("Enemy");
        enemy.transform.position = new Vector3(10, 0, 0);
        Engine.Wire(enemy.AddComponent<OnSpawnedFX>(), "SpawnedPosition", new Vector3(0, 2, 0));
        Engine.Step();
        // The spawn point is the enemy's position plus the offset, (10, 0, 0) + (0, 2, 0) = (10,
        // 2, 0), and it reuses the preloaded instance.
        Assert.Equal((preloaded, new Vector3(10, 2, 0)), UnitBuilder.Spawned.At.Last());
        Engine.Run(0.4f);
        Assert.True(preloaded.activeSelf);
        // The particle is still out at 0.4 s and gone by 0.6 s, after its 0.5 s delay.
        Engine.Run(0.2f);
        Assert.False(preloaded.activeSelf);
    }

    [Fact]
    public void EachAnimatorStateEntrySpawnsTheObserversEffect()
    {
        // Spawned.At is static and shared, so it's cleared because this test builds no effect
        // pool.
        UnitBuilder.Spawned.At.Clear();
        var boss = new GameObject("Boss");
        boss.transform.position = new Vector3(7, 0, 0);
        var animator = boss.AddComponent<Animator>();
        var states = animator.AddBehaviour<UniRx.Triggers.ObservableStateMachineTrigger>();
        var dust = Engine.Prefab(new GameObject("Dust")).AddComponent<UnitBuilder.Spawned>();
        Engine.Wire(boss.AddComponent<AnimatorObserverFX>(), "AnimatorFX", dust.transform);
        Engine.Step();

        // The state-enter trigger is called directly, and the effect spawns at the boss's
        // position.
        states.OnStateEnter(animator, default, 0);
        Engine.Step();
        Assert.True(UnitBuilder.Spawned.At.Single().at == new Vector3(7, 0, 0));
    }

    [Fact]
    public void TheSkeletonFlashesOnDamageOnly()
    {
        UnitBuilder.Floor(0);
        var enemy = UnitBuilder.Unit("Enemy", Vector3.zero, false);
        var renderer = enemy.characterAnim.skeletonAnimation.GetComponent<MeshRenderer>();
        var blink = renderer.gameObject.AddComponent<SkeletonBlinkingFX>();
        Engine.Wire(blink, "objectHealth", enemy.health);
        Engine.Wire(blink, "blinkColor", new Color(1, 1, 1, 0.8f));
        Engine.Run(0.1f);
        var block = new MaterialPropertyBlock();
        int fillAlpha = Shader.PropertyToID("_FillAlpha");

        // Damage sets the fill alpha to the blink colour's 0.8 at once, and it is back to 0 after
        // 0.2 s. A heal leaves it at 0.
        enemy.health.Damage(10);
        renderer.GetPropertyBlock(block);
        Assert.Equal(0.8f, block.GetFloat(fillAlpha));
        Engine.Run(0.2f);
        renderer.GetPropertyBlock(block);
        Assert.Equal(0, block.GetFloat(fillAlpha));
        enemy.health.Heal(10);
        renderer.GetPropertyBlock(block);
        Assert.Equal(0, block.GetFloat(fillAlpha));
    }

    [Fact]
    public void TheSecretAreaIsFoundOnceByThePlayersHealthBox()
    {
        // The hero starts far above the area, so it is outside it at the first step.
        var hero = UnitBuilder.Unit("Hero", new Vector3(0, 100, 0), true);
        var area = UnitBuilder.Box(new GameObject("Secret"), new Vector3(4, 8, 2), "Untagged");
        area.AddComponent<SecretAreaTrigger>();
        area.transform.position = new Vector3(30, 0, 0);
        int found = 0;
        GameplayEventsManager.SingleEvent onFound = () => found++;
        GameplayEventsManager.OnSecretAreaE += onFound;
        Engine.Step();

        // The hero enters and leaves the area twice, but the event is raised once.
        for (int i = 0; i < 2; i++)
        {
            hero.transform.position = new Vector3(30, 0, 0);
            Engine.Step();
            hero.transform.position = new Vector3(0, 0, 0);
            Engine.Step();
        }
        GameplayEventsManager.OnSecretAreaE -= onFound;
        Assert.Equal(1, found);
    }

    [Fact]
    public void TheMemoryCollectorCollectsOnEverySixtiethFrame()
    {
        new GameObject("Memory").AddComponent<MemoryCollector>();
        int before = System.GC.CollectionCount(2);
        Engine.Run(1f);
        // The test only checks that one second of frames brings at least one more generation-2
        // collection.
        Assert.True(System.GC.CollectionCount(2) > before);
    }
}
