/*
 * Checks a unit's hitbox layer. Flipping the hitbox container mirrors box centers and mounts.
 * Probe hitboxes cast ahead for walls and grabbable units and below for bounce pads. The tests
 * expect these results to change as soon as FlipX or a tag changes.
 */
using Solvorio.Gameplay;
using UnityEngine;
using Xunit;

public class HitboxTests : World
{
    [Fact]
    public void FacingMirrorsTheSkeletonHitboxesAndMounts()
    {
        var unit = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var box = UnitBuilder.Child(unit.hitboxContainer.gameObject, "Kick", Vector3.zero).AddComponent<BoxCollider>();
        box.center = new Vector3(2, 0, 0);
        var mount = UnitBuilder.Child(unit.hitboxContainer.gameObject, "Mount", new Vector3(3, 1, 0)).AddComponent<FlippableTransform>();
        Engine.Step();

        // Facing left flips the skeleton, while the container's FlipX is set on its own; false
        // mirrors the box center from 2 to -2 and the mount from (3, 1, 0) to (-3, 1, 0), and true
        // restores both.
        unit.characterAnim.SetFacing(false);
        unit.characterAnim.SetAnimation("run", true);
        unit.characterAnim.SetAnimationSpeed(0.5f);
        unit.hitboxContainer.FlipX = false;
        Assert.True(unit.characterAnim.skeletonAnimation.skeleton.FlipX);
        Assert.Equal("run", unit.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name);
        Assert.Equal(0.5f, unit.characterAnim.skeletonAnimation.timeScale);
        Assert.Equal(-2, box.center.x);
        Assert.Equal(new Vector3(-3, 1, 0), mount.transform.localPosition);

        unit.hitboxContainer.FlipX = true;
        Assert.Equal(2, box.center.x);
        Assert.Equal(3, mount.transform.localPosition.x);
    }

    [Fact]
    public void ProbesLookAheadAndBelow()
    {
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Unit("Enemy", new Vector3(4, 0, 0), false);
        var probes = UnitBuilder.Child(hero.hitboxContainer.gameObject, "Probes", new Vector3(0, 4, 0));
        var flippable = probes.AddComponent<FlippableTransform>();
        var hitable = probes.AddComponent<HitableHitbox>();
        hitable.flippable = flippable;
        hitable.layerMask = UnitBuilder.EnvironmentMask;
        hitable.detectionDistance = 10;
        var grabber = probes.AddComponent<GrabberHitbox>();
        grabber.unit = hero;
        grabber.flippable = flippable;
        grabber.layerMask = 1 << enemy.health.gameObject.layer;
        grabber.detectionDistance = 5;
        // The wall's near face is at x 7, inside the 10-unit wall probe; the enemy at x 4 is
        // inside the 5-unit grab probe, whose mask holds only the enemy health object's layer.
        UnitBuilder.Wall(new Vector3(8, 4, 0), new Vector3(2, 8, 2));
        Engine.Step();

        Assert.True(hitable.IsHit());
        Assert.Same(enemy.health.GetComponent<GrabbableHitBox>(), grabber.GrabbableUnit);
        int released = 0;
        grabber.onReleasedE += () => released++;
        grabber.Grab();
        Assert.True(grabber.isGrabbing);
        // Releasing clears isGrabbing and raises onReleasedE exactly once.
        grabber.Release();
        Assert.False(grabber.isGrabbing);
        Assert.Equal(1, released);

        // Facing left turns both probes away, so neither finds anything.
        hero.hitboxContainer.FlipX = false;
        Assert.False(hitable.IsHit());
        Assert.Null(grabber.GrabbableUnit);

        var pad = new GameObject("Pad") { tag = TagNames.Bounce, layer = UnitBuilder.Environment };
        pad.transform.position = new Vector3(0, -3, 0);
        pad.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        var bouncer = pad.AddComponent<BouncerHitbox>();
        var bouncee = UnitBuilder.Child(hero.gameObject, "Feet", Vector3.zero).AddComponent<BounceeHitbox>();
        bouncee.layerMask = UnitBuilder.EnvironmentMask;
        bouncee.detectionDistance = 5;
        Assert.Same(bouncer, bouncee.BouncerHitbox);
        // Retagging the pad away from Bounce is enough to make BouncerHitbox null, so the tag is
        // what marks a bouncer.
        pad.tag = TagNames.Environment;
        Assert.Null(bouncee.BouncerHitbox);
    }
}
