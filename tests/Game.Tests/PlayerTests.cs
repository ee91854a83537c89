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

    Fsm Scene(out Unit hero, out PlayerVars v, GameplayController.LevelType type = GameplayController.LevelType.GAMEPLAY, string dialog = "[]")
    {
        UnitBuilder.Floor(0);
        (buttons, left, right) = UnitBuilder.Controls();
        UnitBuilder.Level(type, dialog);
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

    [Fact]
    public void HoldingAttackChargesTheSpecialOfTheLevelReachedAndAShortHoldCancels()
    {
        var fsm = Scene(out var hero, out var v);
        Engine.Run(0.2f);
        Player.Instance.specialLevel = 2;
        buttons[InputActions.ATTACK].OnPointerDown(null);
        Engine.Run(0.5f);
        Assert.Equal("Charge", fsm.ActiveStateName);
        buttons[InputActions.ATTACK].OnPointerUp(null);
        Engine.Step();
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Equal(-1, v.chargeLevel.Value);

        buttons[InputActions.ATTACK].OnPointerDown(null);
        Engine.Run(1.3f);
        Assert.Equal("special_charge", Clip(hero));
        Assert.Equal(0, Player.Instance.chargeLevel);
        Assert.Equal(new[] { "chargeStart", "chargeLoop", "chargeStart", "chargeLoop", "chargeUp" }, AudioController.Played);
        buttons[InputActions.ATTACK].OnPointerUp(null);
        Engine.Step();
        Assert.Equal("Special", fsm.ActiveStateName);
        Assert.Equal("special_1", Clip(hero));
        Assert.Contains("chargeLoop", AudioController.Stopped);
        Engine.Run(1f);
        Assert.Equal("Idle", fsm.ActiveStateName);
    }

    [Fact]
    public void ABlowKnocksThePlayerIntoTheAirAndItLandsWithAShakeAndStandsUp()
    {
        var fsm = Scene(out var hero, out var v);
        var brute = UnitBuilder.Unit("Brute", new Vector3(-3, 0, 0), false);
        var blow = UnitBuilder.Damage(20);
        blow.blownForce = new Vector3(20, 20);
        var slam = UnitBuilder.Attack(brute, "slam", blow);
        Engine.Run(0.2f);
        brute.attackInfoHolder.ActivateAttack(slam);
        Engine.Step();
        brute.attackInfoHolder.DectivateAttack(slam);
        Assert.Equal("Blown", fsm.ActiveStateName);
        Assert.Equal("hit_drop_start", Clip(hero));
        Engine.Run(0.2f);
        Assert.False(hero.movement.IsGrounded);
        Assert.True(hero.movement.GetPositionX() > 0);

        Engine.Run(1f);
        Assert.Equal("hit_drop_land", Clip(hero));
        Assert.Equal(new[] { "BlownGrounded" }, ProCamera2DShake.Shakes);
        Engine.Run(1f);
        Assert.Equal("stand_up", Clip(hero));
        Engine.Run(1f);
        Assert.Equal("Idle", fsm.ActiveStateName);
    }

    [Fact]
    public void TheIntroWalksInUntilSomethingIsAheadAndTheOutroWalksOffToTheFinish()
    {
        var fsm = Scene(out var hero, out var v, GameplayController.LevelType.NOT_GAMEPLAY);
        fsm.StartState = "Intro";
        var wall = UnitBuilder.Wall(new Vector3(12, 10, 0), new Vector3(2, 20, 2));
        var events = new List<string>();
        GameplayEventsManager.SingleEvent onBegin = () => events.Add("begin"), onEnd = () => events.Add("end");
        GameplayEventsManager.SingleBool onFinish = shown => events.Add("finish " + shown);
        GameplayEventsManager.OnStartBeginE += onBegin;
        GameplayEventsManager.OnStartEndE += onEnd;
        GameplayEventsManager.OnSetActiveFinishE += onFinish;

        Engine.Run(0.5f);
        Assert.Equal("Intro", fsm.ActiveStateName);
        Assert.Equal(new[] { "begin" }, events);
        Assert.InRange(hero.movement.GetPositionX(), 4, 6);
        Assert.Contains("stepAsphalt", AudioController.Played);
        Engine.Run(1f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Equal(new[] { "begin", "end" }, events);
        Assert.InRange(hero.movement.GetPositionX(), 7.5f, 8.5f);

        Object.Destroy(wall);
        GameplayEventsManager.OnFinish();
        Engine.Run(1.5f);
        Assert.Equal("Outro", fsm.ActiveStateName);
        Engine.Run(0.6f);
        GameplayEventsManager.OnStartBeginE -= onBegin;
        GameplayEventsManager.OnStartEndE -= onEnd;
        GameplayEventsManager.OnSetActiveFinishE -= onFinish;
        Assert.Equal("End", fsm.ActiveStateName);
        Assert.Equal(new[] { "begin", "end", "finish True" }, events);
        Assert.InRange(hero.movement.GetPositionX(), 27, 29);
    }

    [Fact]
    public void ALevelsIntroDialogPlaysWithTimeFrozenUntilItCloses()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Chapter_1_Level_1");
        var fsm = Scene(out var hero, out var v, dialog: "[{\"ID\":\"1\",\"Trigger\":\"Chapter_1_Level_1_Intro\",\"Order\":0," +
            "\"Background\":0,\"Character\":[\"Solvorio\"],\"ActiveCharacter\":0,\"En\":\"Go!\",\"Id\":\"Ayo!\"}]");
        fsm.StartState = "Intro";
        var fsmComponent = hero.GetComponent<PlayMakerFSM>();
        fsmComponent.enabled = false;
        Engine.Run(0.1f);
        var lines = new List<string>();
        GameplayEventsManager.SingleDialogData onLine = line => lines.Add(line.En);
        GameplayEventsManager.OnNewDialogE += onLine;
        fsmComponent.enabled = true;
        Engine.Step();
        Engine.Step();
        GameplayEventsManager.OnNewDialogE -= onLine;
        Assert.Equal(new[] { "Go!" }, lines);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Intro", fsm.ActiveStateName);

        DialogController.Instance.Hit();
        Engine.Step();
        Engine.Step();
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SwitchShowsTheNextWeaponAndPickupsFillHealthToItsMaximumAndAmmo()
    {
        var fsm = Scene(out var hero, out var v);
        var gun = UnitBuilder.Weapon(hero, WeaponType.GUN, 10);
        UnitBuilder.Weapon(hero, WeaponType.SHOTGUN, 4);
        var hud = new GameObject("WeaponHUD").AddComponent<SwitchWeapon>();
        var weaponText = UnitBuilder.Child(hud.gameObject, "Weapon", Vector3.zero).AddComponent<UnityEngine.UI.Text>();
        var ammoText = UnitBuilder.Child(hud.gameObject, "Ammo", Vector3.zero).AddComponent<UnityEngine.UI.Text>();
        Engine.Wire(hud, "attackInfoHolder", hero.attackInfoHolder);
        Engine.Wire(hud, "weaponText", weaponText);
        Engine.Wire(hud, "ammoText", ammoText);
        var receiver = hero.gameObject.AddComponent<PickItemReciever>();
        Engine.Wire(receiver, "health", hero.health);
        Engine.Wire(receiver, "weapon", gun);
        Engine.Run(0.1f);

        Tap(InputActions.SWITCH);
        Assert.Equal("SHOTGUN", weaponText.text);
        Assert.Equal("4", ammoText.text);

        hero.health.Damage(30);
        Pickup<HealthItem>().OnCollide();
        Assert.Equal(90, hero.health.health.Value);
        Pickup<HealthItem>().OnCollide();
        Assert.Equal(100, hero.health.health.Value);
        var ammo = Pickup<AmmoItem>();
        Engine.Wire(ammo, "ammoType", WeaponType.GUN);
        ammo.OnCollide();
        Assert.Equal(10, gun.ammo);
    }

    static T Pickup<T>() where T : BasePickable
    {
        var item = new GameObject(typeof(T).Name).AddComponent<T>();
        item.isCollected = new UniRx.BoolReactiveProperty();
        return item;
    }
}
