/*
 * Tests of the weapon holders, each run in a fresh World. A test registers its bullet prefab under
 * Resources with UnitBuilder.Bullet, builds the floor and units, and fits a holder with Holder. It
 * subscribes to the target's hits and takes one Engine.Step before any shot. It then calls
 * ShootWeapon and runs simulated time, asserting hits, ammo, pooling and positions.
 */
using System.Collections.Generic;
using System.Linq;
using Solvorio.Gameplay;
using UnityEngine;
using Xunit;

public class WeaponTests : World
{
    /// <summary>
    /// The holder sits on a child at (1, 4, 0). Its tag comes from whether the unit has a Player
    /// component, and its attack is a "shoot" hitbox dealing 5.
    /// </summary>
    static T Holder<T>(Unit unit, WeaponType type, int ammo) where T : WeaponHolder
    {
        var holder = UnitBuilder.Child(unit.gameObject, "Weapon", new Vector3(1, 4, 0)).AddComponent<T>();
        holder.tag = unit.GetComponent<Player>() != null ? TagNames.PlayerAttack : TagNames.EnemyAttack;
        holder.type = type;
        holder.maxAmmo = ammo;
        holder.attack = UnitBuilder.Attack(unit, "shoot", UnitBuilder.Damage(5));
        holder.charAnimation = unit.characterAnim;
        return holder;
    }

    static List<DamageInfo> Hits(Unit unit)
    {
        var hits = new List<DamageInfo>();
        // Only hits after this subscription are recorded, so it must come before the shot.
        unit.health.onHitE += (dmg, position) => hits.Add(dmg);
        return hits;
    }

    [Fact]
    public void AShotHitsTheEnemyInFrontGoesBackToThePoolAndTheMountMirrors()
    {
        UnitBuilder.Bullet<Bullet>("GUN");
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Unit("Enemy", new Vector3(20, 0, 0), false);
        var gun = Holder<WeaponHolder>(hero, WeaponType.GUN, 2);
        var mount = UnitBuilder.Child(hero.gameObject, "Mount", new Vector3(3, 4, 0)).transform;
        // The mount at x = 3 becomes the weapon transform. FlipX is later expected to move it to x
        // = -3 and back again.
        Engine.Wire(gun, "weaponTransform", mount);
        var hits = Hits(enemy);
        Engine.Step();

        gun.ShootWeapon();
        var bullet = Object.FindObjectOfType<Bullet>();
        Assert.Equal(TagNames.PlayerAttack, bullet.tag);
        Engine.Run(0.3f);
        Assert.Same(gun.attack.damageInfo, Assert.Single(hits));
        Assert.False(bullet.gameObject.activeSelf);
        // maxAmmo 2 minus one shot leaves 1.
        Assert.Equal(1, gun.ammo);
        gun.ShootWeapon();
        // The second shot brings back the same deactivated Bullet, so the pooled object is reused
        // and no second bullet is made.
        Assert.Same(bullet, Object.FindObjectOfType<Bullet>());

        gun.FlipX();
        Assert.True(mount.localPosition == new Vector3(-3, 4, 0));
        gun.FlipX();
        Assert.True(mount.localPosition == new Vector3(3, 4, 0));
    }

    [Fact]
    public void AnExplodingShotBlastsTheEnemyBehindAndAlwaysUsesAmmo()
    {
        // With blastSize 12, the unit at x = 24 is 4 past the front one at x = 20, so it lies
        // inside the blast.
        UnitBuilder.Bullet<ExplodingBullet>("LAUNCHER").blastSize = 12;
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var front = UnitBuilder.Unit("Front", new Vector3(20, 0, 0), false);
        var behind = UnitBuilder.Unit("Behind", new Vector3(24, 0, 0), false);
        var launcher = Holder<ExplodingWeaponHolder>(hero, WeaponType.LAUNCHER, 3);
        launcher.isInfinite = true;
        launcher.explode = UnitBuilder.Damage(40);
        var frontHits = Hits(front);
        var behindHits = Hits(behind);
        Engine.Step();

        launcher.ShootWeapon();
        Engine.Run(0.4f);
        Assert.Same(launcher.attack.damageInfo, Assert.Single(frontHits));
        Assert.Same(launcher.explode, Assert.Single(behindHits));
        // The exploding bullet is gone entirely, not just inactive.
        Assert.False(Object.FindObjectOfType<ExplodingBullet>());
        Assert.Equal(2, launcher.ammo);
    }

    [Fact]
    public void AnEnemyFlyingWeaponAimsAboveThePlayerAndThePooledShotFliesStraightForTheHeroNext()
    {
        UnitBuilder.Bullet<Bullet>("UZI");
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        // The drone sits at (30, 20), above and to the right of the hero at the origin.
        var drone = UnitBuilder.Unit("Drone", new Vector3(30, 20, 0), false);
        var gun = Holder<FlyingWeaponHolder>(drone, WeaponType.UZI, 5);
        var muzzle = gun.gameObject.AddComponent<ParticleSystem>();
        Engine.Wire(gun, "muzzleParticle", muzzle);
        var hits = Hits(hero);
        var uzi = Holder<WeaponHolder>(hero, WeaponType.UZI, 5);
        var enemyHits = Hits(UnitBuilder.Unit("Enemy", new Vector3(20, 0, 0), false));
        Engine.Step();

        gun.ShootWeapon();
        Assert.Equal(1, muzzle.Plays);
        Engine.Run(0.6f);
        Assert.Same(gun.attack.damageInfo, Assert.Single(hits));
        Assert.Equal(4, gun.ammo);
        // The hero's own UZI shot uses the same Bullet_UZI prefab after the drone's shot. It must
        // still fly straight and hit the enemy at x = 20.
        uzi.ShootWeapon();
        Engine.Run(0.3f);
        Assert.Single(enemyHits);
    }

    [Fact]
    public void ShellsSpreadAroundTheFacingAndTheMountsTilt()
    {
        UnitBuilder.Bullet<ShellBullet>("SHOTGUN").speed = 10;
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var machine = Holder<MachineWeaponHolder>(hero, WeaponType.SHOTGUN, 5);
        var shell = Holder<ShellWeaponHolder>(hero, WeaponType.SHOTGUN, 5);
        shell.transform.localEulerAngles = new Vector3(0, 0, 30);
        Engine.Step();
        // Facing is flipped after the step, so both holders must now fire to the left.
        hero.characterAnim.isFacingRight = false;

        foreach (var (holder, angle) in new (WeaponHolder, float)[] { (machine, 0), (shell, 30) })
        {
            holder.ShootWeapon();
            var bullet = Object.FindObjectOfType<ShellBullet>();
            Engine.Step(0.1f);
            Vector3 moved = bullet.transform.position - holder.transform.position;
            Assert.True(moved.x < 0);
            // The angle is measured from the leftward axis as atan2(y, -x) in degrees. Zero is
            // expected for the machine holder and the 30° tilt for the shell holder, each within
            // about 10° of spread.
            Assert.InRange(Mathf.Atan2(moved.y, -moved.x) * 180 / Mathf.PI, angle - 10.01f, angle + 10.01f);
            // Recycling the shell keeps it from being the bullet that FindObjectOfType returns on
            // the next pass.
            bullet.Recycle();
        }
    }

    [Fact]
    public void SpitArcsTheMirroredWayAndLiesOnTheGroundAsAPuddle()
    {
        var prefab = UnitBuilder.Bullet<SpitBullet>("GUN");
        prefab.speed = 20;
        Engine.Wire(prefab, "groundMask", UnitBuilder.EnvironmentMask);
        UnitBuilder.Floor(0);
        UnitBuilder.Unit("Hero", new Vector3(-80, 0, 0), true);
        var spitter = UnitBuilder.Unit("Spitter", Vector3.zero, false);
        var spit = Holder<SpitWeaponHolder>(spitter, WeaponType.GUN, 5);
        Engine.Wire(spit, "spitAngle", 45f);
        spit.ground = UnitBuilder.Damage(2);
        // The spit faces left at 45°, so after 0.1 s it must be left of x = 0 and above the mount
        // height of 4.
        spitter.characterAnim.isFacingRight = false;
        Engine.Step();

        spit.ShootWeapon();
        Assert.Equal(new[] { "shoot" }, AudioController.Played);
        var bullet = Object.FindObjectOfType<SpitBullet>();
        Engine.Step(0.1f);
        Assert.True(bullet.transform.position.x < 0 && bullet.transform.position.y > 4);
        Engine.Run(1f);
        // Once it lands, the bullet carries the ground damage, and its y stays between -2 and 0.5,
        // near the floor top at 0.
        Assert.Same(spit.ground, bullet.damageInfo);
        Assert.InRange(bullet.transform.position.y, -2, 0.5f);
        Engine.Run(2f);
        // Two seconds later the puddle is inactive again.
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void FurnitureRainsNineToElevenPiecesThenAnItemThatLandsWhereTheHeroTakesIt()
    {
        // Four furniture prefabs are registered, LAUNCHER_0 through LAUNCHER_3.
        for (int i = 0; i < 4; i++) UnitBuilder.Bullet<FurnitureBullet>("LAUNCHER_" + i).speed = 10;
        var item = UnitBuilder.Pickup<HealthItem>("Health", Vector3.zero);
        item.GetComponent<BoxCollider2D>().isTrigger = false;
        Resources.Add("Pickable/Health", Engine.Prefab(item));
        UnitBuilder.Floor(0);
        var boss = UnitBuilder.Unit("Boss", Vector3.zero, false);
        var rain = Holder<FurnitureWeaponHolder>(boss, WeaponType.LAUNCHER, 0);
        rain.spawnTransform = UnitBuilder.Child(boss.gameObject, "Sky", new Vector3(0, 50, 0)).transform;
        rain.minX = -10;
        rain.maxX = 10;
        Engine.Wire(rain, "pickable", new[] { Pickable.Health });
        Engine.Step();

        rain.ShootWeapon();
        Engine.Run(2.9f);
        // No item exists yet at 2.9 s. By 4.1 s there have been 9 to 11 "shoot" sounds and the
        // item has appeared.
        Assert.False(Object.FindObjectOfType<HealthItem>());
        Engine.Run(1.2f);
        Assert.InRange(AudioController.Played.Count(id => id == "shoot"), 9, 11);
        var piece = Object.FindObjectOfType<FurnitureBullet>().transform.position;
        Assert.True(piece.x >= -10 && piece.x <= 10 && piece.y < 50);
        var drop = Object.FindObjectOfType<HealthItem>();
        Engine.Run(2f);
        Assert.Equal(0.5f, drop.transform.position.y, 2);
        // Touch steps a player body onto the drop and off again, which must mark it collected.
        UnitBuilder.Touch(drop);
        Assert.True(drop.isCollected.Value);
    }
}
