/*
 * These tests cover combat: attacks landing on health boxes, how contacts are sorted by tag pair,
 * a PlayMaker action that times a hitbox, health limits and death, attack clips with hit windows,
 * hit-stop time scaling, and weapon firing with ammo. Each test builds units with UnitBuilder and
 * advances the scene with Engine.Step or Engine.Run. It then asserts on the state and events that
 * follow. Handlers are attached before the step in which they are meant to fire.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Solvorio.Gameplay;
using UnityEngine;
using Xunit;
using ZalvaRix;

public class CombatTests : World
{
    [Fact]
    public void APlayerAttackTouchingAnEnemyHealthBoxRaisesItsHit()
    {
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Unit("Enemy", new Vector3(3, 0, 0), false);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(15));
        var hits = new List<(DamageInfo, Vector3)>();
        int landed = 0;
        enemy.health.onHitE += (dmg, position) => hits.Add((dmg, position));
        // This step sets the new units up before Player.Instance is subscribed to and before the
        // punch is activated.
        Engine.Step();
        Player.Instance.onHitE += () => landed++;

        hero.attackInfoHolder.ActivateAttack(punch);
        Engine.Step();
        // One activated attack over one step must raise exactly one hit on the enemy.
        var hit = Assert.Single(hits);
        Assert.Same(punch.damageInfo, hit.Item1);
        // The hit point is expected at (2, 4, 0). That lies between the hero at x 0 and the enemy
        // at x 3, so it is neither unit's origin.
        Assert.True(hit.Item2 == new Vector3(2, 4, 0));
        // The player's own onHitE counts hits the player lands, so it also fires once.
        Assert.Equal(1, landed);
        Assert.Same(hero.characterAnim, punch.damageInfo.character);
        // The enemy keeps full health, so raising onHitE in this setup applies no damage by
        // itself.
        Assert.Equal(enemy.health.maxHealth, enemy.health.health.Value);
    }

    /// <summary>
    /// The result depends on both tags and on their order. EnemyHealth meeting PlayerHealth gives
    /// PlayerToEnemyHealth, but the reverse pair is Unknown. InstantKill against a player health
    /// box is Global, yet against an enemy health box it is InstantKill. HitablePrompt reacts to
    /// player attacks only.
    /// </summary>
    [Theory]
    [InlineData(TagNames.PlayerAttack, TagNames.EnemyHealth, CollisionType.Damage)]
    [InlineData(TagNames.EnemyAttack, TagNames.PlayerHealth, CollisionType.Damage)]
    [InlineData(TagNames.EnemyAttack, TagNames.EnemyHealth, CollisionType.Unknown)]
    [InlineData(TagNames.EnemyHealth, TagNames.PlayerHealth, CollisionType.PlayerToEnemyHealth)]
    [InlineData(TagNames.PlayerHealth, TagNames.EnemyHealth, CollisionType.Unknown)]
    [InlineData(TagNames.EnemyAttack, TagNames.Hitable, CollisionType.Hitable)]
    [InlineData(TagNames.PlayerAttack, TagNames.HitablePrompt, CollisionType.Hitable)]
    [InlineData(TagNames.EnemyAttack, TagNames.HitablePrompt, CollisionType.Unknown)]
    [InlineData(TagNames.InstantKill, TagNames.PlayerHealth, CollisionType.Global)]
    [InlineData(TagNames.GlobalAttack, TagNames.EnemyHealth, CollisionType.Global)]
    [InlineData(TagNames.InstantKill, TagNames.EnemyHealth, CollisionType.InstantKill)]
    public void ContactsAreClassifiedByTheirTags(string colliderTag, string objectTag, CollisionType expected)
    {
        // GetCollisionType runs on the target and takes the other side's collider, so colliderTag
        // is always the incoming side.
        var collider = new GameObject("Collider") { tag = colliderTag }.AddComponent<BoxCollider>();
        var target = new GameObject("Target") { tag = objectTag };
        Assert.Equal(expected, target.GetCollisionType(collider));
    }

    [Fact]
    public void TheTimedHitboxActionTurnsTheIndexedAttackOnForItsWindow()
    {
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var first = UnitBuilder.Attack(hero, "jab", UnitBuilder.Damage(5));
        var second = UnitBuilder.Attack(hero, "hook", UnitBuilder.Damage(10));
        // index is 2 and the array holds two attacks, and the hook is the one expected to light
        // up. So this index counts from 1.
        var action = new ActivateAttackAction
        {
            attacks = new[] { first, second },
            index = new FsmInt { Value = 2 },
            animationDuration = new FsmFloat { Value = 0.8f }
        };
        var fsm = UnitBuilder.Fsm(hero);
        fsm.AddState("Attack", action).AddTransition(FsmEvent.Finished, "Idle");
        fsm.AddState("Idle");

        // Run adds time, so the checks fall at 0.1 s, 0.3 s and 0.65 s of the 0.8 s animation, in
        // 1/64 s steps. The hook is off, then on, then off again, once the state has finished into
        // Idle.
        Engine.Run(0.1f, 1f / 64);
        Assert.False(second.gameObject.activeSelf);
        Engine.Run(0.2f, 1f / 64);
        Assert.True(second.gameObject.activeSelf);
        // Only the indexed attack turns on; the jab stays off.
        Assert.False(first.gameObject.activeSelf);
        Engine.Run(0.35f, 1f / 64);
        Assert.False(second.gameObject.activeSelf);
        Assert.Equal("Idle", fsm.ActiveStateName);
    }

    [Fact]
    public void HealthStaysBetweenZeroAndMaxAndDiesOnce()
    {
        var enemy = UnitBuilder.Unit("Enemy", Vector3.zero, false);
        Engine.Step();
        int deaths = 0;
        enemy.health.onDeadE += () => deaths++;

        // 100 - 30 + 50 would be 120, but the health reads 100, so healing is capped at the
        // starting maximum. The later 150 damage stops at 0 rather than -50. The extra 10 damage
        // leaves it at 0 and doesn't raise onDeadE a second time.
        enemy.health.Damage(30);
        enemy.health.Heal(50);
        Assert.Equal(100, enemy.health.health.Value);
        enemy.health.Damage(150);
        enemy.health.Damage(10);
        Assert.Equal(0, enemy.health.health.Value);
        Assert.True(enemy.health.IsDead);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void AnOffHealthColliderIsNotHitAndInstantKillsKill()
    {
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Unit("Enemy", new Vector3(3, 0, 0), false);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(15));
        int hits = 0;
        enemy.health.onHitE += (dmg, position) => hits++;
        Engine.Step();

        // With the health collider off, the punch overlaps the enemy but registers no hit.
        enemy.health.SetHealthCollider(false);
        hero.attackInfoHolder.ActivateAttack(punch);
        Engine.Step();
        Assert.Equal(0, hits);
        // The punch is turned off so that only the pit can affect the enemy from here on.
        hero.attackInfoHolder.DectivateAttack(punch);

        var pit = new GameObject("Pit") { tag = TagNames.InstantKill };
        pit.transform.position = enemy.transform.position;
        // The 4×4×4 box is centred on the enemy's position, so the enemy is inside it.
        pit.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        // After this call, one step inside the instant-kill box kills the enemy, and onHitE is
        // still not raised.
        enemy.health.SetActiveCollider(true);
        Engine.Step();
        Assert.True(enemy.health.IsDead);
        Assert.Equal(0, hits);
    }

    [Fact]
    public void AnAttackHitsInItsWindowAndCallsBackAtTheEndOfItsClip()
    {
        UnitBuilder.Floor(0);
        var enemy = UnitBuilder.Unit("Enemy", Vector3.zero, false);
        var claw = UnitBuilder.Attack(enemy, "claw", UnitBuilder.Damage(10));
        Engine.Step();
        int done = 0;

        // The suffix is appended to the attack name to pick the clip "claw_shield". The attack's
        // sound is played at once, under the attack's name.
        enemy.attack.PerformAttack(claw, "_shield", () => done++);
        Assert.Equal("claw_shield", enemy.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name);
        Assert.Equal(new[] { "claw" }, AudioController.Played);
        // The times add up to checks at 0.2 s, 0.45 s and 1.05 s. The hitbox is off before its
        // window, on inside it, and off again once the clip has ended, with the callback run once.
        Engine.Run(0.2f);
        Assert.False(claw.gameObject.activeSelf);
        Engine.Run(0.25f);
        Assert.True(claw.gameObject.activeSelf);
        Engine.Run(0.6f);
        Assert.False(claw.gameObject.activeSelf);
        Assert.Equal(1, done);

        // This overload takes no suffix. Cancelling at 0.5 s turns the hitbox off, and the
        // callback never runs, so done stays 1.
        enemy.attack.PerformAttack(claw, () => done++);
        Engine.Run(0.5f);
        enemy.attack.CancelAnimation();
        Assert.False(claw.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.Equal(1, done);
    }

    [Fact]
    public void AHitStopFreezesTimeThenGivesBackTheSpeedItHad()
    {
        var manager = new GameObject("TimeManager").AddComponent<TimeManager>();
        Engine.Step();
        Time.timeScale = 0.5f;
        // The second stop starts 0.1 s into the first. At 0.25 s time is still frozen, past the
        // first stop's 0.2 s, so the second stop's window, ending at 0.3 s, is the one in force.
        // By 0.35 s the scale returns to the 0.5 it had before, not to 1.
        TimeManager.Instance.TriggerTimeStop(0.2f);
        Engine.Step(0.1f);
        TimeManager.Instance.TriggerTimeStop(0.2f);
        Engine.Step(0.15f);
        Assert.Equal(0, Time.timeScale);
        Engine.Step(0.1f);
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void TheWeaponSideFiresTheCurrentGunUntilItRunsOut()
    {
        var bulletPrefab = Engine.Prefab(new GameObject("Bullet_GUN"));
        bulletPrefab.AddComponent<PooledObject>();
        // The bullet prefab is pooled and registered under the resource path the gun loads its
        // bullet from.
        Resources.Add("Bullet/Bullet_GUN", bulletPrefab.AddComponent<Bullet>());
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        // The gun is a child of the hero, offset to (1, 4, 0).
        var gun = UnitBuilder.Child(hero.gameObject, "Gun", new Vector3(1, 4, 0)).AddComponent<WeaponHolder>();
        gun.type = WeaponType.GUN;
        gun.maxAmmo = 2;
        gun.attack = UnitBuilder.Attack(hero, "shoot_gun", UnitBuilder.Damage(5));
        gun.charAnimation = hero.characterAnim;
        var shotgun = UnitBuilder.Child(hero.gameObject, "Shotgun", Vector3.zero).AddComponent<WeaponHolder>();
        shotgun.type = WeaponType.SHOTGUN;
        // The shotgun shares the gun's attack and never runs out, so it can't drain to empty.
        shotgun.attack = gun.attack;
        shotgun.isInfinite = true;
        hero.attackInfoHolder.weapon = new[] { gun, shotgun };
        var modified = new List<(WeaponType, int)>();
        // The handler is kept in a variable so it can be removed from the static event at the end.
        GameplayEventsManager.PlayerModifyWeapon onModify = (type, ammo) => modified.Add((type, ammo));
        GameplayEventsManager.OnPlayerModifyWeaponE += onModify;
        Engine.Step();

        Assert.Equal("shoot_gun", hero.attackInfoHolder.GetCurrentWeaponAnim());
        // ActivateWeapon returns the duration it was given.
        Assert.Equal(0.3f, hero.attackInfoHolder.ActivateWeapon(0.3f));
        var bullet = Object.FindObjectOfType<Bullet>();
        Engine.Run(0.1f);
        // Within 0.1 s the fired bullet has travelled past x 5 from the hero at the origin.
        Assert.True(bullet.transform.position.x > 5);
        hero.attackInfoHolder.ActivateWeapon(0.3f);
        // With maxAmmo 2, the second shot empties the gun, and the current weapon type then reads
        // COUNT.
        Assert.Equal(WeaponType.COUNT, hero.attackInfoHolder.GetCurrentWeaponType());
        hero.attackInfoHolder.SwitchWeapon();
        Assert.Equal(WeaponType.SHOTGUN, hero.attackInfoHolder.GetCurrentWeaponType());
        GameplayEventsManager.OnPlayerModifyWeaponE -= onModify;
        // The events report GUN with 1 after the first shot and 0 after the second. Switching
        // raises SHOTGUN with 0, since the infinite weapon reports no ammo count. Setup raised no
        // event.
        Assert.Equal(new[] { (WeaponType.GUN, 1), (WeaponType.GUN, 0), (WeaponType.SHOTGUN, 0) }, modified);
    }
}
