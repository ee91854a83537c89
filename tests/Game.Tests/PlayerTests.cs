/*
 * Drives the hero's PlayMaker state machine with on-screen buttons and simulated time, then
 * asserts state names, animation clips, positions and recorded sounds. Scene builds the level,
 * floor, controls and hero, and each test calls it first because Is and Tap read the fields it
 * fills. Engine.Run is given spans in seconds of play, while Engine.Step is used where a single
 * frame matters.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using HutongGames.PlayMaker;
using Solvorio.Controller;
using Solvorio.Gameplay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Level = GameplayController.LevelType;

public class PlayerTests : World
{
    Dictionary<InputActions, ActionButton> buttons;
    DPadButton left, right;
    Fsm fsm;
    Unit hero;
    PlayerVars v;

    /// <summary>
    /// The defaults give a gameplay level named "1-1" with an empty dialog list.
    /// </summary>
    void Scene(Level type = Level.GAMEPLAY, string dialog = "[]", string name = "1-1")
    {
        UnitBuilder.Level(name, type, dialog);
        UnitBuilder.Floor(0);
        (buttons, left, right) = UnitBuilder.Controls();
        fsm = UnitBuilder.Hero(Vector3.zero, out hero, out v);
    }

    /// <summary>
    /// The clip check is optional; when given, it reads the animation on track 0 of the hero's
    /// skeleton.
    /// </summary>
    void Is(string state, string clip = null)
    {
        Assert.Equal(state, fsm.ActiveStateName);
        if (clip != null) Assert.Equal(clip, hero.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name);
    }

    /// <summary>
    /// Press and release straddle one Step, so the state machine sees the button held for exactly
    /// that frame and released before the next Engine call.
    /// </summary>
    void Tap(InputActions action)
    {
        buttons[action].OnPointerDown(null);
        Engine.Step();
        buttons[action].OnPointerUp(null);
    }

    [Fact]
    public void ThePlayerStandsWalksTurnsGrabsAnEnemyItWalksIntoAndThrowsItBehind()
    {
        Scene();
        var enemy = UnitBuilder.Unit("Enemy", new Vector3(-18, 0, 0), false);
        // Both the layer and the hitbox flag are set so the enemy counts as grabbable.
        enemy.health.gameObject.layer = UnitBuilder.Grabbable;
        enemy.health.GetComponent<GrabbableHitBox>().isGrabbable = true;
        Engine.Run(0.2f);
        Is("Idle", "idle");
        left.OnPointerDown(null);
        Engine.Run(1f);
        Is("Walk", "run");
        // After 0.2 s idle and 1 s walking left, the hero is near x = -10, roughly 10 units per
        // second.
        Assert.InRange(hero.movement.GetPositionX(), -10.5f, -9.5f);
        Assert.False(hero.characterAnim.isFacingRight);
        Assert.Equal(Direction.LEFT, v.directionVar.Value);
        Assert.Equal(new[] { "stepAsphalt", "stepAsphalt" }, AudioController.Played);
        // At that pace another 0.7 s brings the hero to about -17, next to the enemy at -18. The
        // grab then parents the enemy under the hero.
        Engine.Run(0.7f);
        Is("Grab");
        Assert.Same(hero.transform, enemy.transform.parent);

        new GameObject("GPGS").AddComponent<GPGSController>();
        left.OnPointerUp(null);
        v.directionVar.Value = Direction.UP;
        fsm.Event(new FsmEvent("Throw"));
        Is("Throw", "throw_back");
        Engine.Step();
        // One frame after the Throw event the enemy is unparented and no longer flagged as
        // grabbed.
        Assert.Null(enemy.transform.parent);
        Assert.False(enemy.health.isGrabbed);
        Engine.Run(1f);
        Is("Idle");
    }

    [Fact]
    public void ThePlayerJumpsLandsAndBouncesOffWhatItsAirAttackHits()
    {
        Scene();
        Engine.Run(0.2f);
        Tap(InputActions.JUMP);
        Is("Jump");
        Assert.Contains("jump", AudioController.Played);
        Engine.Run(0.7f);
        Is("Land", "jump_land");
        Engine.Run(1f);
        Is("Idle");

        // The flyer hovers at (3, 8), above the hero's jump. Its gravity is zeroed after its first
        // frame, and hits counts each hit event it raises.
        var flyer = UnitBuilder.Unit("Flyer", new Vector3(3, 8, 0), false);
        int hits = 0;
        flyer.health.onHitE += (dmg, at) => hits++;
        Engine.Step();
        flyer.movement.SetGravity(0);
        Tap(InputActions.JUMP);
        Engine.Run(0.25f);
        Tap(InputActions.ATTACK);
        Is("AirAttack", "kick");
        Engine.Step();
        Is("PostAirAttack");
        // The kick lands exactly once. A further attack press while in PostAirAttack keeps the
        // state and adds no second hit.
        Assert.Equal(1, hits);
        Tap(InputActions.ATTACK);
        Is("PostAirAttack");
        Engine.Run(1f);
        Is("Land");
    }

    [Fact]
    public void AirShootFiresWhileShootIsHeldAndEndsAfterTheReleaseOrOnLanding()
    {
        Scene();
        var gun = UnitBuilder.Weapon(hero, WeaponType.GUN, 10);
        // Shortening the air-shoot clip to 0.05 s makes its end fall inside the 0.05 s run below.
        Spine.Unity.SkeletonAnimation.SetAnimationLength("shoot_GUN_air", 0.05f);
        // Round 0 releases shoot and round 1 keeps it held. Released, the state ends in
        // PostAirAttack when the clip ends; held, it stays in AirShoot until landing. Both rounds
        // spend 3 of the 10 rounds in 0.12 s, and ammo is refilled for the next round.
        for (int i = 0; i < 2; i++)
        {
            Engine.Run(1f);
            Tap(InputActions.JUMP);
            Engine.Run(0.25f);
            buttons[InputActions.SHOOT].OnPointerDown(null);
            Engine.Run(0.12f);
            Is("AirShoot", "shoot_GUN_air");
            Assert.Equal(7, gun.ammo);
            if (i == 0) buttons[InputActions.SHOOT].OnPointerUp(null);
            Engine.Run(0.05f);
            Is(i == 0 ? "PostAirAttack" : "AirShoot");
            Engine.Run(0.5f);
            Is("Land");
            gun.ammo = 10;
        }
        Assert.Contains("land", AudioController.Played);
    }

    [Fact]
    public void HoldingAttackChargesTheSpecialOfTheLevelReachedAndAShortHoldCancels()
    {
        Scene();
        Engine.Run(0.2f);
        // Special level 2 is set, then two holds are compared. Releasing after 0.5 s in Charge
        // cancels to Idle with chargeLevel -1. A 1.3 s hold plays start and loop twice, then
        // chargeUp, and releasing it plays special_1 and stops the loop sound.
        Player.Instance.specialLevel = 2;
        buttons[InputActions.ATTACK].OnPointerDown(null);
        Engine.Run(0.5f);
        Is("Charge", "special_charge");
        buttons[InputActions.ATTACK].OnPointerUp(null);
        Engine.Step();
        Is("Idle");
        Assert.Equal(-1, v.chargeLevel.Value);
        buttons[InputActions.ATTACK].OnPointerDown(null);
        Engine.Run(1.3f);
        Assert.Equal(0, Player.Instance.chargeLevel);
        Assert.Equal(new[] { "chargeStart", "chargeLoop", "chargeStart", "chargeLoop", "chargeUp" }, AudioController.Played);
        buttons[InputActions.ATTACK].OnPointerUp(null);
        Engine.Step();
        Is("Special", "special_1");
        Assert.Contains("chargeLoop", AudioController.Stopped);
        Engine.Run(1f);
        Is("Idle");
    }

    [Fact]
    public void ABlowKnocksThePlayerIntoTheAirAndItLandsWithAShakeAndStandsUp()
    {
        Scene();
        var brute = UnitBuilder.Unit("Brute", new Vector3(-3, 0, 0), false);
        // The blow carries a force of (20, 20), so the hero is thrown up and to the right, away
        // from the brute on its left.
        var blow = UnitBuilder.Damage(20);
        blow.blownForce = new Vector3(20, 20);
        var slam = UnitBuilder.Attack(brute, "slam", blow);
        // Each slam first moves the brute 3 units left of wherever the hero is, then keeps the
        // attack active for one frame only.
        void Slam()
        {
            brute.transform.position = hero.transform.position + 3 * Vector3.left;
            brute.attackInfoHolder.ActivateAttack(slam);
            Engine.Step();
            brute.attackInfoHolder.DectivateAttack(slam);
        }
        Engine.Run(0.2f);
        Slam();
        Is("Blown", "hit_drop_start");
        Engine.Run(0.2f);
        Assert.False(hero.movement.IsGrounded);
        Assert.True(hero.movement.GetPositionX() > 0);
        Engine.Run(1f);
        Is("Blown", "hit_drop_land");
        // The landing records exactly one camera shake, named BlownGrounded.
        Assert.Equal(new[] { "BlownGrounded" }, ProCamera2DShake.Shakes);
        Engine.Run(1f);
        Is("Blown", "stand_up");
        // A second slam while standing up keeps the hero in Blown past 1.1 s; it only reaches Idle
        // within the following 3 s.
        Slam();
        Engine.Run(1.1f);
        Is("Blown");
        Engine.Run(3f);
        Is("Idle");
    }

    [Fact]
    public void TheIntroWalksInUntilSomethingIsAheadAndTheOutroWalksOffToTheFinish()
    {
        // A non-gameplay level starts in Intro. The wall centred at x = 12 and 2 wide has its near
        // face at 11, and the intro run stops with the hero between 7.5 and 8.5.
        Scene(Level.NOT_GAMEPLAY, name: "Level_2");
        fsm.StartState = "Intro";
        var wall = UnitBuilder.Wall(new Vector3(12, 10, 0), new Vector3(2, 20, 2));
        var seen = new List<string>();
        // The handlers are held in locals so the very same delegates can be removed from these
        // static events before the test ends.
        GameplayEventsManager.SingleEvent begin = () => seen.Add("begin"), end = () => seen.Add("end");
        GameplayEventsManager.SingleBool finish = shown => seen.Add("finish " + shown);
        GameplayEventsManager.OnStartBeginE += begin;
        GameplayEventsManager.OnStartEndE += end;
        GameplayEventsManager.OnSetActiveFinishE += finish;

        Engine.Run(0.5f);
        Is("Intro", "run");
        Assert.Equal(new[] { "begin" }, seen);
        Assert.Contains("stepAsphalt", AudioController.Played);
        Engine.Run(1f);
        Is("Idle");
        Assert.InRange(hero.movement.GetPositionX(), 7.5f, 8.5f);
        Object.Destroy(wall);
        // With the wall gone, OnFinish leads through Outro to End. The hero walks off to between
        // 27 and 29, and the finish event passes true.
        GameplayEventsManager.OnFinish();
        Engine.Run(1.5f);
        Is("Outro");
        Engine.Run(0.6f);
        GameplayEventsManager.OnStartBeginE -= begin;
        GameplayEventsManager.OnStartEndE -= end;
        GameplayEventsManager.OnSetActiveFinishE -= finish;
        Is("End");
        Assert.Equal(new[] { "begin", "end", "finish True" }, seen);
        Assert.InRange(hero.movement.GetPositionX(), 27, 29);
    }

    [Theory]
    [InlineData("1-1", "Chapter_1_Level_1_Intro", "Intro")]
    [InlineData("Level_Tutorial", "Level_Tutorial_Outro", "Outro")]
    public void ALevelsDialogPlaysWithTimeFrozenAndHoldsTheStateUntilItCloses(string scene, string trigger, string state)
    {
        // The dialog list holds one entry whose Trigger names the scene's intro or outro. Intro
        // runs on a gameplay level and Outro on a non-gameplay one.
        Scene(state == "Intro" ? Level.GAMEPLAY : Level.NOT_GAMEPLAY, "[{'ID':'1','Trigger':'" + trigger +
            "','Order':0,'Background':0,'Character':['Solvorio'],'ActiveCharacter':0,'En':'Go!','Id':'Ayo!'}]", scene);
        UnitBuilder.Wall(new Vector3(4, 10, 0), new Vector3(2, 20, 2));
        fsm.StartState = state;
        var fsmComponent = hero.GetComponent<PlayMakerFSM>();
        // The FSM component is disabled for the first 0.1 s and re-enabled before three single
        // frames. After that the state holds while the dialog freezes time at timeScale 0.
        fsmComponent.enabled = false;
        Engine.Run(0.1f);
        fsmComponent.enabled = true;
        for (int i = 0; i < 3; i++) Engine.Step();
        Is(state);
        Assert.Equal(0, Time.timeScale);

        // Closing the dialog restores timeScale 1. Intro then moves on to Idle and answers the
        // left button; Outro goes to End and ignores it.
        DialogController.Instance.Hit();
        Engine.Run(0.1f);
        Is(state == "Intro" ? "Idle" : "End");
        Assert.Equal(1, Time.timeScale);
        left.OnPointerDown(null);
        Engine.Step();
        Is(state == "Intro" ? "Walk" : "End");
    }

    [Fact]
    public void TheWeaponTextShowsTheHerosSwitchAndAmmoPickupNotABossShotAndHealthPickupsFillToTheMaximum()
    {
        Scene();
        // The hero holds a gun with 10 rounds and a shotgun with 4. The HUD's private fields are
        // wired by name.
        var gun = UnitBuilder.Weapon(hero, WeaponType.GUN, 10);
        UnitBuilder.Weapon(hero, WeaponType.SHOTGUN, 4);
        var hud = new GameObject("WeaponHUD").AddComponent<SwitchWeapon>();
        var weaponText = hud.gameObject.AddComponent<Text>();
        var ammoText = UnitBuilder.Child(hud.gameObject, "Ammo", Vector3.zero).AddComponent<Text>();
        Engine.Wire(hud, "attackInfoHolder", hero.attackInfoHolder);
        Engine.Wire(hud, "weaponText", weaponText);
        Engine.Wire(hud, "ammoText", ammoText);
        var receiver = hero.gameObject.AddComponent<PickItemReciever>();
        Engine.Wire(receiver, "health", hero.health);
        Engine.Wire(receiver, "weapon", gun);
        var boss = UnitBuilder.Unit("Boss", new Vector3(30, 0, 0), false);
        UnitBuilder.Weapon(boss, WeaponType.GUN, 30);
        Engine.Run(0.1f);

        Tap(InputActions.SWITCH);
        // The boss's shooting state runs in the same frame as the switch, yet the text shows the
        // hero's shotgun, not the boss's gun.
        UnitBuilder.State(boss, new BossShootSingle { triggerMethod = "" });
        Engine.Step();
        Assert.Equal("SHOTGUN 4", weaponText.text + " " + ammoText.text);
        // Health goes 100 - 30 = 70, then 90 after one pickup; a second pickup stops at the
        // maximum of 100.
        hero.health.Damage(30);
        Pickup<HealthItem>().OnCollide();
        Assert.Equal(90, hero.health.health.Value);
        Pickup<HealthItem>().OnCollide();
        Assert.Equal(100, hero.health.health.Value);
        var ammo = Pickup<AmmoItem>();
        Engine.Wire(ammo, "ammoType", WeaponType.SHOTGUN);
        Engine.Wire(ammo, "ammoValue", 6);
        ammo.OnCollide();
        Assert.Equal("SHOTGUN 6", weaponText.text + " " + ammoText.text);
    }

    [Theory]
    [InlineData(0, 0, 100, 80)]
    [InlineData(2, 1, 120, 78)]
    public void TheHeroStartsWithTheHealthAndPunchOfTheUpgradesBought(int health, int power, int max, int left)
    {
        UnitBuilder.Level("1-1");
        // The first `health` iterations buy health upgrades and the rest buy power. For (2, 1), i
        // = 0 and 1 buy health and i = 2 buys power.
        for (int i = 0; i < health + power; i++) UpgradeController.GetUpgradeData(i < health ? "health" : "power").BuyUpgrade();
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(20));
        var enemy = UnitBuilder.Unit("Enemy", new Vector3(3, 0, 0), false);
        // The enemy applies the damage of each hit it receives, so the punch shows up in its
        // health value.
        enemy.health.onHitE += (dmg, at) => enemy.health.Damage(dmg.damage);
        Engine.Step();
        hero.attackInfoHolder.ActivateAttack(punch);
        Engine.Step();
        Assert.Equal((max, max, left), (hero.health.health.Value, hero.health.maxHealth, enemy.health.health.Value));
    }

    static T Pickup<T>() where T : BasePickable
    {
        var item = new GameObject(typeof(T).Name).AddComponent<T>();
        // Each pickup gets its own isCollected property before its collision is triggered.
        item.isCollected = new UniRx.BoolReactiveProperty();
        return item;
    }
}
