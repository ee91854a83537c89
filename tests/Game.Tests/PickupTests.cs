/*
 * Builds pickups near a unit, touches them through the builder, and checks what each hands out.
 * Results arrive through the static BasePickable and GameplayEventsManager events, the audio
 * controller and the receiving components. Handlers are added before Engine.Step and removed
 * before the asserts, since static events outlive the test. Most pickups act on their first touch
 * only; a coin is re-armed when its object is enabled again, and a melriTec raises its event on
 * every touch.
 */
using System.Collections.Generic;
using Solvorio.Gameplay;
using Spine.Unity.Modules;
using UnityEngine;
using Xunit;

public class PickupTests : World
{
    [Fact]
    public void ACoinShowsItsTierAndPaysOncePerEnable()
    {
        var coin = UnitBuilder.Pickup<CoinItem>("Coin", Vector3.zero);
        var animator = coin.gameObject.AddComponent<Animator>();
        Engine.Wire(coin, "coinAnimator", animator);
        // A gold coin sends its tier name as an animator trigger on start.
        Engine.Wire(coin, "coinType", CoinItem.CoinType.Gold);
        var paid = new List<int>();
        BasePickable.Pickable<int> onCoin = paid.Add;
        BasePickable.coinE += onCoin;
        Engine.Step();

        Assert.Equal(new[] { "Gold" }, animator.Triggers);
        // The second touch pays nothing; disabling and enabling the object re-arms it, so three
        // touches pay 10 twice and play the gold sound twice.
        UnitBuilder.Touch(coin);
        UnitBuilder.Touch(coin);
        coin.gameObject.SetActive(false);
        coin.gameObject.SetActive(true);
        UnitBuilder.Touch(coin);
        BasePickable.coinE -= onCoin;
        Assert.Equal(new[] { 10, 10 }, paid);
        Assert.Equal(new[] { "coinGold", "coinGold" }, AudioController.Played);
    }

    [Fact]
    public void HealthAndAmmoPickupsReachThePlayerThroughItsReceiverOnce()
    {
        UnitBuilder.Bullet<Bullet>("GUN");
        UnitBuilder.Bullet<Bullet>("UZI");
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var gun = UnitBuilder.Child(hero.gameObject, "Gun", Vector3.zero).AddComponent<WeaponHolder>();
        // The receiver links the hero's health and gun, and the pickups reach the player through
        // it.
        var receiver = hero.gameObject.AddComponent<PickItemReciever>();
        Engine.Wire(receiver, "health", hero.health);
        Engine.Wire(receiver, "weapon", gun);
        var aid = UnitBuilder.Pickup<HealthItem>("Aid", new Vector3(10, 0, 0));
        var ammo = UnitBuilder.Pickup<AmmoItem>("Ammo", new Vector3(20, 0, 0));
        Engine.Wire(ammo, "ammoType", WeaponType.UZI);
        Engine.Step();

        // After 50 damage one heal leaves 70, and the second touch of the same kit adds nothing.
        // The ammo box switches the gun to UZI with 10 rounds, and each pickup plays its own sound
        // once.
        hero.health.Damage(50);
        UnitBuilder.Touch(aid);
        UnitBuilder.Touch(aid);
        UnitBuilder.Touch(ammo);
        Assert.Equal(70, hero.health.health.Value);
        Assert.Equal(WeaponType.UZI, gun.type);
        Assert.Equal(10, gun.ammo);
        Assert.Equal(new[] { "health", "ammo" }, AudioController.Played);
    }

    [Fact]
    public void APowerUpGivesTheGhostTrailForItsTimeAndACheckpointMovesTheRespawnOnce()
    {
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var ghost = UnitBuilder.Child(hero.gameObject, "Ghost", Vector3.zero).AddComponent<SkeletonGhost>();
        hero.gameObject.AddComponent<GhostFX>();
        var power = UnitBuilder.Pickup<PowerUpItem>("PowerUp", new Vector3(10, 0, 0));
        // The power-up lasts 2 seconds; the checkpoint's spawn child sits 5 above it at x = 30, so
        // the respawn becomes (30, 5, 0).
        Engine.Wire(power, "powerUpDuration", 2f);
        var checkpoint = UnitBuilder.Pickup<CheckpointItem>("Checkpoint", new Vector3(30, 0, 0));
        Engine.Wire(checkpoint, "checkpointSpawnPosition", UnitBuilder.Child(checkpoint.gameObject, "Spawn", new Vector3(0, 5, 0)).transform);
        int checkpoints = 0;
        GameplayEventsManager.SingleEvent onCheckpoint = () => checkpoints++;
        GameplayEventsManager.OnCheckpointE += onCheckpoint;
        Engine.Step();

        Assert.False(ghost.ghostingEnabled);
        // Touching the power-up turns the ghost trail on, and running its 2 seconds turns it off
        // again.
        UnitBuilder.Touch(power);
        Assert.True(ghost.ghostingEnabled);
        Engine.Run(2f);
        Assert.False(ghost.ghostingEnabled);
        // The second checkpoint touch raises no event and plays no sound, so the count stays at 1.
        UnitBuilder.Touch(checkpoint);
        UnitBuilder.Touch(checkpoint);
        GameplayEventsManager.OnCheckpointE -= onCheckpoint;
        Assert.Equal(1, checkpoints);
        Assert.True(Player.Instance.spawnPosition == new Vector3(30, 5, 0));
        Assert.Equal(new[] { "melriTec", "checkpoint" }, AudioController.Played);
    }

    [Fact]
    public void IntelCountsForTheMissionAndTurnsItsAnimationWhileMelriTecPaysOnEveryTouch()
    {
        var mission = new GameObject("Mission").AddComponent<MissionData>();
        var intel = UnitBuilder.Pickup<CollectibleItem>("Intel", Vector3.zero);
        var animator = UnitBuilder.Child(intel.gameObject, "Art", Vector3.zero).AddComponent<Animator>();
        // IntelToggleAnimation sets IsCollected on the animator under the intel once it is picked.
        intel.gameObject.AddComponent<IntelToggleAnimation>();
        var melriTec = UnitBuilder.Pickup<MelriTecItem>("MelriTec", new Vector3(10, 0, 0));
        int melriTecs = 0;
        BasePickable.Pickable onMelriTec = () => melriTecs++;
        BasePickable.melriTecE += onMelriTec;
        Engine.Step();

        Assert.False(animator.GetBool("IsCollected"));
        // The intel counts once for the mission and plays its sound once. Both melriTec touches
        // raise the event and play no sound.
        UnitBuilder.Touch(intel);
        UnitBuilder.Touch(intel);
        UnitBuilder.Touch(melriTec);
        UnitBuilder.Touch(melriTec);
        BasePickable.melriTecE -= onMelriTec;
        Assert.Equal(1, mission.GainnedIntel);
        Assert.True(animator.GetBool("IsCollected"));
        Assert.Equal(new[] { "intel" }, AudioController.Played);
        Assert.Equal(2, melriTecs);
    }

    [Fact]
    public void TheSpawnerThrowsOutAPooledPickupWhoseTriggerForwardsTheTouch()
    {
        var prefab = UnitBuilder.Pickup<HealthItem>("Health_Small", Vector3.zero);
        // The trigger child sits 20 below the pickup with its own collider and forwards touches to
        // the pickup.
        var trigger = UnitBuilder.Child(prefab.gameObject, "Trigger", new Vector3(0, -20, 0)).AddComponent<PickableTrigger>();
        trigger.gameObject.AddComponent<BoxCollider2D>();
        Engine.Wire(trigger, "basePickable", prefab);
        // The template is registered at the resource path the spawner loads for Health_Small.
        Resources.Add("Pickable/Health_Small", Engine.Prefab(prefab));
        var healed = new List<int>();
        BasePickable.Pickable<int> onHealth = healed.Add;
        BasePickable.healthItemE += onHealth;
        Engine.Step();

        // The spawned item is thrown up and to the right, so 0.1 s later it is past (50, 10).
        var item = PickableSpawner.SpawnPickable(Pickable.Health_Small, new Vector3(50, 10, 0), false, true);
        Engine.Step(0.1f);
        Assert.True(item.transform.position.x > 50 && item.transform.position.y > 10);
        // Touching the trigger reaches the spawned copy's health item, which pays 20 once.
        UnitBuilder.Touch(item.GetComponentInChildren<PickableTrigger>(), 10);
        BasePickable.healthItemE -= onHealth;
        Assert.Equal(new[] { 20 }, healed);
    }
}
