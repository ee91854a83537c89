using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using HutongGames.PlayMaker;
using Solvorio.Controller;
using Solvorio.Gameplay;
using UnityEngine;
using Xunit;

public class PlayerTests : World
{
    Dictionary<InputActions, ActionButton> buttons;
    DPadButton left, right;

    Fsm Scene(out Unit hero, out PlayerVars v, GameplayController.LevelType type = GameplayController.LevelType.GAMEPLAY)
    {
        UnitBuilder.Floor(0);
        (buttons, left, right) = UnitBuilder.Controls();
        UnitBuilder.Level(type);
        return UnitBuilder.Hero(Vector3.zero, out hero, out v);
    }

    static string Clip(Unit unit) => unit.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name;

    void Tap(InputActions action)
    {
        buttons[action].OnPointerDown(null);
        Engine.Step();
        buttons[action].OnPointerUp(null);
    }

    [Fact]
    public void ThePlayerStandsWalksTurnsGrabsAnEnemyItWalksIntoAndThrowsItBehind()
    {
        var fsm = Scene(out var hero, out var v);
        var enemy = UnitBuilder.Unit("Enemy", new Vector3(-18, 0, 0), false);
        enemy.health.gameObject.layer = UnitBuilder.Grabbable;
        enemy.health.GetComponent<GrabbableHitBox>().isGrabbable = true;
        Engine.Run(0.2f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Equal("idle", Clip(hero));

        right.OnPointerDown(null);
        Engine.Run(0.5f);
        Assert.Equal("Walk", fsm.ActiveStateName);
        Assert.Equal("run", Clip(hero));
        Assert.InRange(hero.movement.GetPositionX(), 4.5f, 5.5f);
        right.OnPointerUp(null);
        Engine.Step();
        Assert.Equal("Idle", fsm.ActiveStateName);

        left.OnPointerDown(null);
        Engine.Run(1f);
        Assert.False(hero.characterAnim.isFacingRight);
        Assert.Equal(Direction.LEFT, (Direction)v.direction.Value);
        Assert.Equal(new[] { "stepAsphalt", "stepAsphalt", "stepAsphalt", "stepAsphalt" }, AudioController.Played);
        Engine.Run(1.2f);
        Assert.Equal("Grab", fsm.ActiveStateName);
        Assert.True(enemy.health.isGrabbed);
        Assert.Same(hero.transform, enemy.transform.parent);

        new GameObject("GPGS").AddComponent<GPGSController>();
        left.OnPointerUp(null);
        v.direction.Value = Direction.UP;
        fsm.Event(new FsmEvent("Throw"));
        Assert.Equal("throw_back", Clip(hero));
        Engine.Step();
        Assert.Null(enemy.transform.parent);
        Assert.False(enemy.health.isGrabbed);
        Engine.Run(1f);
        Assert.Equal("Idle", fsm.ActiveStateName);
    }

    [Fact]
    public void ThePlayerJumpsLandsAndBouncesOffWhatItsAirAttackHits()
    {
        var fsm = Scene(out var hero, out var v);
        Engine.Run(0.2f);
        Tap(InputActions.JUMP);
        Assert.Equal("Jump", fsm.ActiveStateName);
        Assert.Contains("jump", AudioController.Played);
        Engine.Run(0.7f);
        Assert.Equal("Land", fsm.ActiveStateName);
        Assert.Equal("jump_land", Clip(hero));
        Engine.Run(1f);
        Assert.Equal("Idle", fsm.ActiveStateName);

        var flyer = UnitBuilder.Unit("Flyer", new Vector3(3, 8, 0), false);
        int hits = 0;
        flyer.health.onHitE += (dmg, at) => hits++;
        Engine.Step();
        flyer.movement.SetGravity(0);
        Tap(InputActions.JUMP);
        Engine.Run(0.25f);
        Tap(InputActions.ATTACK);
        Assert.Equal("AirAttack", fsm.ActiveStateName);
        Assert.Equal("kick", Clip(hero));
        Engine.Step();
        Assert.Equal("PostAirAttack", fsm.ActiveStateName);
        Assert.Equal(1, hits);
        Tap(InputActions.ATTACK);
        Assert.Equal("PostAirAttack", fsm.ActiveStateName);
        Engine.Run(1f);
        Assert.Equal("Land", fsm.ActiveStateName);
        Assert.True(v.ableToAirAttack.Value);
    }

    [Fact]
    public void AirShootFiresWhileShootIsHeldAndEndsOnReleaseOrLanding()
    {
        var fsm = Scene(out var hero, out var v);
        var gun = UnitBuilder.Weapon(hero, WeaponType.GUN, 10);
        Spine.Unity.SkeletonAnimation.SetAnimationLength("shoot_GUN_air", 0.05f);
        Engine.Run(0.2f);
        Tap(InputActions.JUMP);
        Engine.Run(0.25f);
        buttons[InputActions.SHOOT].OnPointerDown(null);
        Engine.Run(0.12f);
        Assert.Equal("AirShoot", fsm.ActiveStateName);
        Assert.Equal("shoot_GUN_air", Clip(hero));
        Assert.Equal(7, gun.ammo);
        buttons[InputActions.SHOOT].OnPointerUp(null);
        Engine.Run(0.05f);
        Assert.Equal("PostAirAttack", fsm.ActiveStateName);
        Assert.Equal(7, gun.ammo);
        Engine.Run(0.5f);
        Assert.Equal("Land", fsm.ActiveStateName);

        Engine.Run(1f);
        Tap(InputActions.JUMP);
        Engine.Run(0.25f);
        buttons[InputActions.SHOOT].OnPointerDown(null);
        Engine.Run(0.5f);
        Assert.Equal("Land", fsm.ActiveStateName);
        Assert.Contains("land", AudioController.Played);
    }
}
