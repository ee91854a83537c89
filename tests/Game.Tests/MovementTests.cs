/*
 * Places units on built floors and walls, advances the engine by steps or seconds, and checks
 * positions against speed, jump height, gravity and platforms. Each unit is driven through its
 * movement component. Each assertion is a distance, height or velocity worked out from the values
 * set up in that test.
 */
using Solvorio.Gameplay;
using Solvorio.Physics;
using UnityEngine;
using Xunit;

public class MovementTests : World
{
    [Fact]
    public void AUnitStandsWalksJumpsAndStopsAtAWall()
    {
        UnitBuilder.Floor(0);
        var unit = UnitBuilder.Unit("Hero", new Vector3(0, 2, 0), true, speed: 10);
        var stopper = UnitBuilder.Child(unit.gameObject, "Stopper", new Vector3(0, 4, 0)).AddComponent<StopperHitbox>();
        stopper.unit = unit;
        stopper.flippable = stopper.gameObject.AddComponent<FlippableTransform>();
        stopper.layerMask = UnitBuilder.EnvironmentMask;
        // The stopper sits 4 above the hero and looks 3 ahead for environment colliders.
        stopper.detectionDistance = 3;
        Engine.Run(0.5f);
        Assert.True(unit.movement.IsGrounded);
        Assert.Equal(0, unit.movement.GetPositionY(), 3);

        // Direction.UP advances x here: at speed 10, one second gives x = 10.
        unit.movement.SetDirection(Direction.UP);
        Engine.Run(1f);
        Assert.Equal(10, unit.movement.GetPositionX(), 0);

        unit.movement.SetDirection(Direction.NONE);
        unit.GetComponent<Character>().JumpHeight = 10;
        // JumpHeight 10 gives a peak within about 0.1 of 10 over 30 steps, after which the unit
        // lands back at 0.
        unit.movement.Jump();
        float peak = 0;
        for (int i = 0; i < 30; i++) { Engine.Step(); peak = Mathf.Max(peak, unit.movement.GetPositionY()); }
        Assert.InRange(peak, 9.9f, 10.05f);
        Engine.Run(1f);
        Assert.True(unit.movement.IsGrounded);
        Assert.Equal(0, unit.movement.GetPositionY(), 3);

        // The wall is 2 wide, centred at x = 18, so its face is at 17 and the 3-unit detection
        // distance halts the unit near x = 14.
        UnitBuilder.Wall(new Vector3(18, 10, 0), new Vector3(2, 20, 2));
        unit.movement.SetDirection(Direction.RIGHT);
        Engine.Run(1f);
        Assert.InRange(unit.movement.GetPositionX(), 13.5f, 14.5f);
    }

    [Fact]
    public void AnimationSpeedScalesMovementAndClipTogether()
    {
        UnitBuilder.Floor(0);
        var unit = UnitBuilder.Unit("Hero", Vector3.zero, true, speed: 10);
        Engine.Step();
        var state = unit.characterAnim.skeletonAnimation.state;
        int loops = 0;
        state.Complete += entry => loops++;
        unit.characterAnim.SetAnimation(AnimationNames.run, true);

        // Speed 2 scales both: 10 × 2 × 1 s = 20 along x, and two run loops complete in that
        // second.
        unit.SetAnimationSpeed(2);
        unit.movement.SetDirection(Direction.UP);
        Engine.Run(1f);
        Assert.Equal(20, unit.movement.GetPositionX(), 0);
        Assert.Equal(2, loops);
    }

    [Fact]
    public void TheSetGravityActionChangesTheFall()
    {
        // With no floor both units fall freely, y = 20 − g·t²/2. With g = 100 from the Float
        // state, t = 0.5 gives 7.5; the default fall matches g = 300, giving −17.5.
        var light = UnitBuilder.Unit("Light", new Vector3(0, 20, 0), false);
        var normal = UnitBuilder.Unit("Normal", new Vector3(10, 20, 0), false);
        UnitBuilder.Fsm(light).AddState("Float", new SetUnitGravity { gravity = -100 });
        Engine.Run(0.5f);
        Assert.Equal(20 - 0.5f * 100 * 0.25f, light.movement.GetPositionY(), 1);
        Assert.Equal(20 - 0.5f * 300 * 0.25f, normal.movement.GetPositionY(), 1);
    }

    [Fact]
    public void PlatformsAreMetFromAboveOnlyAndStopsCanBeOverridden()
    {
        UnitBuilder.Floor(0);
        // The second floor is a 4-wide platform at height 5, above the hero's start.
        UnitBuilder.Floor(5, width: 4);
        var unit = UnitBuilder.Unit("Hero", Vector3.zero, true);
        Engine.Step();

        // Jumping from below passes up through the platform and lands on top at y = 5.
        unit.movement.OverrideJump(new Vector3(0, 8));
        Engine.Run(1.5f);
        Assert.True(unit.movement.IsGrounded);
        Assert.Equal(5, unit.movement.GetPositionY(), 3);

        unit.movement.OverrideJump(new Vector3(0, 8));
        Engine.Step();
        // Cancelling one step into the jump turns the vertical velocity downward.
        unit.movement.CancelJump();
        Engine.Step();
        Assert.True(unit.movement.Velocity.y < 0);

        Engine.Run(1f);
        // SetStop holds the unit in place despite a direction, and OverrideStop lets it move
        // again: 5 along x in half a second.
        unit.movement.SetStop(true);
        unit.movement.SetDirection(Direction.UP);
        Engine.Run(0.5f);
        Assert.Equal(0, unit.movement.GetPositionX(), 3);
        unit.movement.OverrideStop(true);
        Engine.Run(0.5f);
        Assert.Equal(5, unit.movement.GetPositionX(), 1);

        // DisableUpdate freezes movement, so x stays at 5.
        unit.movement.DisableUpdate(true);
        Engine.Run(0.5f);
        Assert.Equal(5, unit.movement.GetPositionX(), 1);
    }
}
