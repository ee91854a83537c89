using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using HutongGames.PlayMaker;
using Solvorio.Gameplay;
using Solvorio.Physics;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : World
{
    Unit hero, boss;
    Fsm fsm;

    void Arena(float bossX = 10, float bossY = 0)
    {
        UnitBuilder.Floor(0);
        hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        boss = UnitBuilder.Unit("Boss", new Vector3(bossX, bossY, 0), false);
    }

    void Run(FsmStateAction action, float seconds, params string[] events)
    {
        Engine.Step();
        fsm = UnitBuilder.State(boss, action, events);
        Engine.Run(seconds);
    }

    string Anim => boss.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name;
    static FsmEvent E(string name) => new FsmEvent(name);

    /// <summary>How often each event is chosen, over many entries of the state (the FSM restarts it).</summary>
    Dictionary<string, int> Choices(FsmStateAction action, int times, params string[] events)
    {
        var chooser = UnitBuilder.Unit("Chooser", Vector3.zero, false);
        fsm = UnitBuilder.State(chooser, action, events);
        var component = chooser.GetComponent<PlayMakerFSM>();
        Engine.Step();
        var counts = events.ToDictionary(e => e, e => 0);
        for (int i = 0; i < times; i++)
        {
            component.enabled = false;
            component.enabled = true;
            if (fsm.ActiveStateName != "Action") counts[fsm.ActiveStateName]++;
        }
        return counts;
    }

    T Weapon<T>(GameObject parent, int maxAmmo = 5) where T : WeaponHolder
    {
        if (Resources.Load<Bullet>("Bullet/Bullet_GUN") == null)
        {
            var prefab = Engine.Prefab(new GameObject("Bullet_GUN"));
            prefab.AddComponent<PooledObject>();
            Resources.Add("Bullet/Bullet_GUN", prefab.AddComponent<Bullet>());
        }
        var holder = UnitBuilder.Child(parent, "Weapon", new Vector3(1, 4, 0)).AddComponent<T>();
        holder.maxAmmo = maxAmmo;
        holder.attack = UnitBuilder.Attack(boss, "shoot", UnitBuilder.Damage(5));
        holder.charAnimation = boss.characterAnim;
        return holder;
    }

    [Theory]
    [InlineData(Boss1Attack.Punch, 20, 56, 24)]
    [InlineData(Boss1Attack.Charge, 80, 0, 20)]
    [InlineData(Boss1Attack.Grab, 25, 37.5, 37.5)]
    public void Boss1ChoosesItsNextAttackFromThePreviousOne(Boss1Attack previous, double punch, double grab, double charge)
    {
        var action = new BossCheckHeroAction { previousAttack = new FsmEnum { Value = previous }, onPunch = E("punch"), onGrab = E("grab"), onCharge = E("charge") };
        var counts = Choices(action, 1000, "punch", "grab", "charge");
        Assert.InRange(counts["punch"] / 10.0, punch - 6, punch + 6);
        Assert.InRange(counts["grab"] / 10.0, grab - 6, grab + 6);
        Assert.InRange(counts["charge"] / 10.0, charge - 6, charge + 6);
        Assert.Equal(previous, action.previousAttack.Value);
    }

    [Fact]
    public void Boss1ChasesThePlayerToPunchRangeAndGivesUpAfterItsTime()
    {
        Arena(bossX: 20);
        Engine.Wire(boss.gameObject.AddComponent<Boss1Behaviour>(), "chaseHeight", 10f);
        Engine.Wire(boss.GetComponent<Boss1Behaviour>(), "chaseMinimalDistance", 16f);
        var previous = new FsmEnum { Value = Boss1Attack.Charge };
        Run(new BossChase { previousAttack = previous, anim = "run", chaseDuration = 3, chaseSpeed = 20, onFound = E("found"), onFinished = E("finished") }, 1.5f, "found", "finished");
        Assert.Equal("found", fsm.ActiveStateName);
        Assert.InRange(boss.movement.GetPositionX(), 3, 4.5f);
        Assert.False(boss.characterAnim.isFacingRight);
        Assert.Equal(Boss1Attack.Punch, previous.Value);

        hero.GetComponent<Character>().gravity.gravity = 0;
        hero.transform.position = new Vector3(0, 30, 0);
        Run(new BossChase { previousAttack = previous, anim = "run", chaseDuration = 1, chaseSpeed = 20, onFound = E("found"), onFinished = E("finished") }, 1.2f, "found", "finished");
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Fact]
    public void Boss1PunchesWithItsSpecialAttack()
    {
        Arena(bossX: 3);
        boss.attackInfoHolder.specialAttacks = new[] { UnitBuilder.Attack(boss, "punch", UnitBuilder.Damage(20)) };
        boss.characterAnim.SetFacing(false);
        boss.attackInfoHolder.FlipX = false;
        int hits = 0;
        hero.health.onHitE += (dmg, position) => hits++;
        Run(new BossPunch { onFinished = E("finished") }, 1.1f, "finished");
        Assert.Equal(1, hits);
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Fact]
    public void Boss1ChargesUntilItCrashesIntoTheWallAndDropsASmallHealthPickup()
    {
        Arena(bossX: 10);
        hero.transform.position = new Vector3(20, 0, 0);
        Resources.Add("Pickable/Health_Small", Engine.Prefab(new GameObject("Health_Small")).AddComponent<HealthItem>());
        UnitBuilder.Wall(new Vector3(40, 10, 0), new Vector3(2, 20, 2));
        var crash = UnitBuilder.Child(boss.gameObject, "Crash", new Vector3(0, 4, 0)).AddComponent<BossChargeHitBox>();
        crash.flippable = crash.gameObject.AddComponent<FlippableTransform>();
        crash.layerMask = UnitBuilder.EnvironmentMask;
        crash.detectionDistance = 3;
        var charge = UnitBuilder.Attack(boss, "charge", UnitBuilder.Damage(30));
        boss.attackInfoHolder.groundAttacks = new[] { charge };
        var previous = new FsmEnum { Value = Boss1Attack.Punch };
        var previous2 = new FsmEnum { Value = Boss2Attack.Spit };
        Engine.Step();
        fsm = UnitBuilder.Fsm(boss);
        fsm.AddState("Charge", new BossCharge { previousAttack = previous, previousAttack2 = previous2, directionVar = new FsmEnum(), preAnim = "ready", loopAnim = "run", chargeSpeed = 20, onCrashed = E("crashed") })
            .AddTransition(E("crashed"), "Knocked");
        fsm.AddState("Knocked", new BossKnocked { chargeEndAnim = "crash" });
        Engine.Run(1.2f);
        Assert.Equal("run", Anim);
        Assert.True(charge.gameObject.activeSelf);
        Assert.Equal(3, AudioController.Played.Count(id => id == "bossReady"));

        Engine.Run(1.5f);
        Assert.Equal("Knocked", fsm.ActiveStateName);
        Assert.InRange(boss.movement.GetPositionX(), 35, 36.5f);
        Assert.False(charge.gameObject.activeSelf);
        Assert.Equal(18, Object.FindObjectOfType<HealthItem>().transform.position.y);
        Assert.Equal(Boss1Attack.Charge, previous.Value);
        Assert.Equal(Boss2Attack.Charge, previous2.Value);
    }

    /// <summary>Boss 1 with a grabber in front, its hand, and a throw attack; the hero can be grabbed.</summary>
    void Grabber(float bossX)
    {
        Arena(bossX);
        new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<MainCameraController>();
        var grabber = UnitBuilder.Child(boss.gameObject, "Grabber", new Vector3(-2, 4, 0)).AddComponent<GrabberHitbox>();
        grabber.unit = boss;
        grabber.flippable = grabber.gameObject.AddComponent<FlippableTransform>();
        grabber.layerMask = 1;
        grabber.detectionDistance = 2;
        var hand = UnitBuilder.Child(boss.hitboxContainer.gameObject, "Hand", new Vector3(-2, 2, 0));
        hand.AddComponent<FlippableTransform>();
        Engine.Wire(boss.gameObject.AddComponent<Boss1Behaviour>(), "grabTransform", hand.transform);
        boss.attackInfoHolder.grabAttacks = new[] { UnitBuilder.Attack(boss, "throw", UnitBuilder.Damage(25)) };
        hero.health.GetComponent<GrabbableHitBox>().isGrabbable = true;
    }

    [Fact]
    public void Boss1ChargesAndGrabsThePlayerThenHoldsAndThrowsThem()
    {
        Grabber(bossX: 0);
        hero.transform.position = new Vector3(-8, 0, 0);
        var grabbed = new FsmObject();
        var previous = new FsmEnum { Value = Boss1Attack.Punch };
        int hits = 0;
        hero.health.onHitE += (dmg, position) => hits++;
        fsm = UnitBuilder.Fsm(boss);
        fsm.AddState("Charge", new BossChargeGrab { previousAttack = previous, directionVar = new FsmEnum(), grabbedUnit = grabbed, chargeGrabAnim = "grab_run", preChargeDuration = 0.3f, chargeDuration = 1, chargeSpeed = 20, onGrab = E("grab"), onCheck = E("check"), onFinished = E("missed") })
            .AddTransition(E("grab"), "Grab");
        fsm.AddState("Grab", new BossGrab { grabbedUnit = grabbed, grabAnim = "hold", grabSound = "grab", throwAnim = "throw", throwSound = "throw", grabDuration = 1, onFinished = E("finished") })
            .AddTransition(E("finished"), "Done");
        fsm.AddState("Done");
        Engine.Run(0.8f);
        Assert.Equal("Grab", fsm.ActiveStateName);
        Assert.Same(hero.health.GetComponent<GrabbableHitBox>(), grabbed.Value);
        Assert.Same(boss.GetComponent<Boss1Behaviour>().GetGrabTransform(), hero.transform.parent);
        Assert.True(hero.health.isGrabbed);
        Assert.Equal(Boss1Attack.Grab, previous.Value);
        Assert.Contains("bossStep", AudioController.Played);

        Engine.Run(2f);
        Assert.True(boss.characterAnim.isFacingRight);
        Assert.Equal(1, hits);
        Assert.Contains("throw", AudioController.Played);
        Assert.Equal("Done", fsm.ActiveStateName);
        Assert.Equal(Boss1Attack.Grab, previous.Value);
    }

    [Fact]
    public void Boss1GrabsOnlyFromTheMiddleOfTheScreenAndOnlyAGrabbableUnit()
    {
        Grabber(bossX: 8);
        Run(new BossChargeGrab { previousAttack = new FsmEnum(), directionVar = new FsmEnum(), chargeGrabAnim = "grab_run", onCheck = E("check") }, 0.1f, "check");
        Assert.Equal("check", fsm.ActiveStateName);

        boss.transform.position = Vector3.zero;
        hero.transform.position = new Vector3(-4, 0, 0);
        hero.health.GetComponent<GrabbableHitBox>().isGrabbable = false;
        Object.Destroy(boss.GetComponent<PlayMakerFSM>());
        Engine.Step();
        Run(new BossChargeGrab { previousAttack = new FsmEnum(), directionVar = new FsmEnum(), grabbedUnit = new FsmObject(), chargeGrabAnim = "grab_run", preChargeDuration = 0.1f, chargeDuration = 0.5f, chargeSpeed = 1, onGrab = E("grab"), onFinished = E("missed") }, 1.1f, "grab", "missed");
        Assert.Equal("missed", fsm.ActiveStateName);
        Assert.Null(hero.transform.parent);
    }

    [Fact]
    public void Boss1IsDizzyAfterTheCrashUnlessDead()
    {
        Arena();
        Run(new BossKnocked { chargeEndAnim = "crash", staggerStartAnim = "dizzy_start", staggerLoopAnim = "dizzy", staggerEndAnim = "dizzy_end", staggerLoopDuration = 2, onFinished = E("finished") }, 2.5f, "finished");
        Assert.Equal("dizzy", Anim);
        Assert.Equal(new[] { "metalImpact", "bossDizzy" }, AudioController.Played);
        Assert.Equal(new[] { "BossKnocked" }, ProCamera2DShake.Shakes);
        Engine.Run(2f);
        Assert.Equal(new[] { "bossDizzy" }, AudioController.Stopped);
        Engine.Run(0.6f);
        Assert.Equal("finished", fsm.ActiveStateName);

        var dead = UnitBuilder.Unit("Dead", Vector3.zero, false);
        Engine.Step();
        dead.health.Damage(dead.health.maxHealth);
        var deadFsm = UnitBuilder.State(dead, new BossKnocked { onFinished = E("finished") }, "finished");
        Engine.Step();
        Assert.Equal("finished", deadFsm.ActiveStateName);
    }

    [Fact]
    public void TheStaggerWithoutLandingStartsDizzyAndStopsTheSoundAtZeroHealth()
    {
        Arena();
        Run(new BossKnockedNoLand { staggerStartAnim = "dizzy_start", staggerLoopAnim = "dizzy", staggerEndAnim = "dizzy_end", staggerLoopDuration = 1, onFinished = E("finished") }, 0.5f, "finished");
        Assert.Equal(new[] { "bossDizzy" }, AudioController.Played);
        GameplayEventsManager.OnZeroHealth();
        Assert.Equal(new[] { "bossDizzy" }, AudioController.Stopped);
        Engine.Run(2.6f);
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Fact]
    public void Boss2HidesThenPicksAnActionByWeight()
    {
        Arena();
        Run(new BossCheckHeroAction2 { previousAttack = new FsmEnum { Value = Boss2Attack.Spit }, actionType = new[] { E("spit"), E("dash") }, actionProbability = new[] { 0, 1 } }, 1.5f, "spit", "dash");
        Assert.Equal(-1000, boss.transform.position.x);
        Assert.Equal("Action", fsm.ActiveStateName);
        Engine.Run(0.6f);
        Assert.Equal("dash", fsm.ActiveStateName);
    }

    [Fact]
    public void Boss2EmergesBesideThePlayerAtGroundHeightAwayFromBlockedSides()
    {
        Arena(bossX: -1000, bossY: -1000);
        var ground = UnitBuilder.Child(boss.gameObject, "Ground", Vector3.zero).AddComponent<BossPositionTransform>();
        Engine.Wire(ground, "positionTransform", UnitBuilder.Child(new GameObject("Arena"), "GroundY", new Vector3(0, 0, 0)).transform);
        Engine.Wire(boss.gameObject.AddComponent<Boss2Behaviour>(), "groundTransform", ground);
        var blocked = new GameObject("Blocked") { layer = 15 };
        blocked.transform.position = new Vector3(4, 0, 0);
        blocked.AddComponent<BoxCollider2D>().size = new Vector2(2, 10);
        for (int i = 0; i < 5; i++)
        {
            boss.transform.position = new Vector3(-1000, -1000, 0);
            Object.Destroy(boss.GetComponent<PlayMakerFSM>());
            Engine.Step();
            Run(new BossEmerge { minOffset = 3, maxOffset = 6 }, 0.5f);
            Assert.InRange(boss.transform.position.x, -6, -3);
            Assert.Equal(0, boss.transform.position.y, 1);
            Assert.True(boss.characterAnim.isFacingRight);
        }
    }

    [Fact]
    public void Boss2TeleportsToAPresetSpotWithItsFacing()
    {
        Arena();
        var spot = UnitBuilder.Child(new GameObject("Arena"), "Spot", new Vector3(30, 12, 0)).AddComponent<BossPositionTransform>();
        Engine.Wire(spot, "positionTransform", spot.transform);
        Engine.Wire(spot, "isFacingRight", false);
        Engine.Wire(boss.gameObject.AddComponent<Boss2Behaviour>(), "positionTransforms", new[] { spot });
        Run(new BossPosition(), 0.01f);
        Assert.Equal(30, boss.transform.position.x);
        Assert.InRange(boss.transform.position.y, 11.5f, 12);
        Assert.False(boss.characterAnim.isFacingRight);
    }

    [Fact]
    public void Boss2SpitsAVolleyFromEveryWeaponAndRecordsIt()
    {
        Arena();
        var weapons = new[] { Weapon<WeaponHolder>(boss.gameObject), Weapon<WeaponHolder>(boss.gameObject) };
        boss.attackInfoHolder.weapon = weapons;
        var previous = new FsmEnum { Value = Boss2Attack.Charge };
        var shoot = new BossShoot { previousAttack2 = previous, anim = "spit", onFinished = E("finished") };
        Run(shoot, 0.5f, "finished");
        Assert.Equal(new[] { 4, 4 }, weapons.Select(w => w.ammo));
        Assert.Equal("spit", Anim);
        Engine.Run(0.6f);
        Assert.Equal("finished", fsm.ActiveStateName);
        Assert.Equal(Boss2Attack.Spit, previous.Value);
        Assert.Same(previous, shoot.previousAttack2);
    }

    [Fact]
    public void Boss2DashesForwardWithItsAttackOn()
    {
        Arena(bossX: 0);
        var dash = UnitBuilder.Attack(boss, "dash", UnitBuilder.Damage(10));
        boss.attackInfoHolder.groundAttacks = new[] { dash };
        SkeletonAnimation.SetAnimationLength("dash_anim", 1.5f);
        Run(new BossChargeDash { chargeAnim = "dash_anim", preChargeDuration = 0.5f, chargeDuration = 0.5f, chargeSpeed = 20, directionVar = new FsmEnum(), onFinished = E("finished") }, 0.8f, "finished");
        Assert.True(dash.gameObject.activeSelf);
        Assert.Contains("boss2Dash", AudioController.Played);
        Engine.Run(0.8f);
        Assert.False(dash.gameObject.activeSelf);
        Assert.InRange(boss.movement.GetPositionX(), 9, 11);
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Theory]
    [InlineData("Vertical", 0)]
    [InlineData("Horizontal", 1)]
    [InlineData("Furniture", 2)]
    public void Boss3FiresItsWeaponAndTriggersTheNamedArenaWeapon(string trigger, int fired)
    {
        Arena();
        var weapon = Weapon<WeaponHolder>(boss.gameObject);
        weapon.attack.animationName = "shoot_laser";
        boss.attackInfoHolder.weapon = new[] { weapon };
        var behaviour = UnitBuilder.Child(boss.gameObject, "Boss3", Vector3.zero).AddComponent<Boss3Behaviour>();
        var arena = new[] { "verticalLaser", "horizontalLaser", "furniture" }.Select(field => Weapon<WeaponHolder>(behaviour.gameObject)).ToArray();
        Engine.Wire(behaviour, "verticalLaser", arena[0]);
        Engine.Wire(behaviour, "horizontalLaser", arena[1]);
        Engine.Wire(behaviour, "furniture", arena[2]);
        Run(new BossShootSingle { triggerMethod = trigger, onFinished = E("finished") }, 0.5f, "finished");
        Assert.Equal("shoot_laser", Anim);
        Assert.Equal(4, weapon.ammo);
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == fired ? 4 : 5), arena.Select(w => w.ammo));
        Engine.Run(0.6f);
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Fact]
    public void AFlyingBossFliesToAPointInItsBoxFacingThePlayer()
    {
        Arena(bossX: 0, bossY: 10);
        boss.GetComponent<Character>().gravity.gravity = 0;
        hero.transform.position = new Vector3(30, 0, 0);
        Run(new BossHorizontalPosition { preAnim = "fly", loopAnim = "hover", directionVar = new FsmEnum(), targetMin = new Vector3(20, 15, 0), targetMax = new Vector3(20, 15, 0), targetTreshold = 1, onPosition = E("position") }, 1f, "position");
        Assert.Equal("fly_forward", Anim);
        Assert.True(boss.characterAnim.isFacingRight);
        Engine.Run(4f);
        Assert.Equal("position", fsm.ActiveStateName);
        Assert.InRange((boss.transform.position - new Vector3(20, 15, 0)).magnitude, 0, 1.5f);
    }

    [Fact]
    public void AFlyingBossFliesToAnOffsetFromThePlayerAndKeepsFacingThem()
    {
        Arena(bossX: 20, bossY: 10);
        boss.GetComponent<Character>().gravity.gravity = 0;
        hero.transform.position = new Vector3(30, 0, 0);
        SkeletonAnimation.SetAnimationLength("hover", 3);
        Run(new BossExplodePosition { preAnim = "fly", loopAnim = "hover", directionVar = new FsmEnum(), targetOffset = new Vector3(-20, 10, 0), targetTreshold = 1, onPosition = E("position") }, 1f, "position");
        Assert.Equal("fly_backward", Anim);
        Assert.True(boss.characterAnim.isFacingRight);
        Engine.Run(3f);
        Assert.Equal("hover", Anim);
        hero.transform.position = new Vector3(0, 0, 0);
        Engine.Run(0.1f);
        Assert.False(boss.characterAnim.isFacingRight);
        Assert.InRange((boss.transform.position - new Vector3(10, 10, 0)).magnitude, 0, 1.5f);
        Engine.Run(3f);
        Assert.Equal("position", fsm.ActiveStateName);
    }

    [Fact]
    public void TheIntroAndIdlesPlayTheirAnimationsThenFinish()
    {
        Arena();
        Run(new BossIntro { anim = "intro", onFinished = E("finished") }, 0.5f, "finished");
        Assert.Equal("intro", Anim);
        Engine.Run(0.6f);
        Assert.Equal("finished", fsm.ActiveStateName);

        var idle = UnitBuilder.State(hero, new BossIdle { anim = "idle", onFinished = E("finished") }, "finished");
        var timed = UnitBuilder.State(UnitBuilder.Unit("Other", new Vector3(20, 0, 0), false), new BossIdleTimed { anim = "idle", idleCount = 3, onFinished = E("finished") }, "finished");
        Engine.Run(2.5f);
        Assert.Equal("finished", idle.ActiveStateName);
        Assert.Equal("Action", timed.ActiveStateName);
        Engine.Run(0.6f);
        Assert.Equal("finished", timed.ActiveStateName);
    }

    [Fact]
    public void AFallingBossLandsWithASoundAndAShake()
    {
        Arena(bossY: 20);
        Run(new BossFall { anim = "fall", onGrounded = E("grounded") }, 0.5f, "grounded");
        Assert.Equal("fall_start", Anim);
        Engine.Run(0.7f);
        Assert.Equal("grounded", fsm.ActiveStateName);
        Assert.Equal("fall_loop", Anim);

        var other = UnitBuilder.Unit("Other", new Vector3(20, 20, 0), false);
        var fall2 = UnitBuilder.State(other, new BossFall2 { anim = "drop", onGrounded = E("grounded") }, "grounded");
        Engine.Run(0.2f);
        Assert.Equal("Action", fall2.ActiveStateName);
        Engine.Run(0.5f);
        Assert.Equal("grounded", fall2.ActiveStateName);
        Assert.Equal(new[] { "fallLand", "fallLand" }, AudioController.Played);
        Assert.Equal(new[] { "BlownGrounded", "BlownGrounded" }, ProCamera2DShake.Shakes);
    }

    [Fact]
    public void TheBossTakesDamageAndSignalsAHitPastItsThresholdOrItsDeath()
    {
        Arena(bossX: 3);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(10));
        Run(new BossHitAction { isThreshold = true, hitThreshold = 25, isOverride = true, overrideMultiplier = 1.5f, onHit = E("hit"), onDead = E("dead") }, 0.1f, "hit", "dead");
        for (int i = 0; i < 2; i++)
        {
            hero.attackInfoHolder.ActivateAttack(punch);
            Engine.Step();
            hero.attackInfoHolder.DectivateAttack(punch);
            Engine.Step();
            Assert.Equal(i == 0 ? "Action" : "hit", fsm.ActiveStateName);
        }
        Assert.Equal(70, boss.health.health.Value);
        Assert.Equal(new[] { "hit", "hit" }, AudioController.Played.Where(id => id == "hit"));

        Object.Destroy(boss.GetComponent<PlayMakerFSM>());
        Engine.Step();
        punch.damageInfo.damage = 100;
        Run(new BossHitAction { onHit = E("hit"), onDead = E("dead") }, 0.1f, "hit", "dead");
        hero.attackInfoHolder.ActivateAttack(punch);
        Engine.Step();
        Assert.Equal("dead", fsm.ActiveStateName);
    }

    [Fact]
    public void TheBossClawsWithAGroundAttack()
    {
        Arena(bossX: 3);
        boss.attackInfoHolder.groundAttacks = new[] { UnitBuilder.Attack(boss, "claw", UnitBuilder.Damage(20)) };
        boss.characterAnim.SetFacing(false);
        boss.attackInfoHolder.FlipX = false;
        int hits = 0;
        hero.health.onHitE += (dmg, position) => hits++;
        Run(new BossClaw { onFinished = E("finished") }, 1.1f, "finished");
        Assert.Equal(1, hits);
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Fact]
    public void TheWeightedBranchesPickByTheirThresholdsAndWeights()
    {
        var wall = Choices(new BossChargeWallCheck { fsmEvent = new[] { E("a"), E("b") }, eventProbability = new[] { 0.3f, 1.01f } }, 400, "a", "b");
        Assert.InRange(wall["a"], 80, 160);
        Assert.Equal(400, wall["a"] + wall["b"]);
        var fallback = Choices(new BossChargeWallCheck { fsmEvent = new[] { E("a"), E("b") }, eventProbability = new[] { -1f, -1f } }, 10, "a", "b");
        Assert.Equal(10, fallback["a"]);

        var weighted = Choices(new BossCheckHeroAction3 { actionType = new[] { E("a"), E("b"), E("c") }, actionProbability = new[] { 0, 1, 3 } }, 400, "a", "b", "c");
        Assert.Equal(0, weighted["a"]);
        Assert.InRange(weighted["b"], 60, 140);
        Assert.Equal(400, weighted["b"] + weighted["c"]);
    }

    [Fact]
    public void TheBossDiesInSlowMotionThenTheOutroDialogPlaysBeforeTheFinish()
    {
        SceneManager.LoadScene("Chapter_1_Boss");
        var dialog = new GameObject("Dialog").AddComponent<DialogController>();
        dialog.dialogText = new TextAsset("[{\"ID\":\"1\",\"Trigger\":\"Chapter_1_Boss_Outro\",\"Order\":0,\"Background\":0,\"Character\":[],\"ActiveCharacter\":0,\"En\":\"Done.\",\"Id\":\"Selesai.\"}]");
        Arena();
        var events = new List<string>();
        GameplayEventsManager.SingleEvent onBossDead = () => events.Add("bossDead"), onFinish = () => events.Add("finish");
        GameplayEventsManager.SingleBool onActiveFinish = isActive => events.Add("activeFinish " + isActive);
        GameplayEventsManager.OnBossDeadE += onBossDead;
        GameplayEventsManager.OnFinishE += onFinish;
        GameplayEventsManager.OnSetActiveFinishE += onActiveFinish;
        try
        {
            Run(new BossOutro { anim = "dead" }, 0.1f);
            Assert.Equal(0.1f, Time.timeScale);
            Assert.Equal(new[] { "bossDead" }, events);
            Assert.Equal("bossDie", AudioController.Played[0]);
            Assert.False(boss.characterAnim.isFacingRight);
            Engine.Run(40f);
            Assert.Equal("dead", Anim);
            Assert.Equal(0, Time.timeScale);
            Assert.True(dialog.IsDialog());
            dialog.SkipDialog();
            Engine.Run(0.1f);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(new[] { "bossDead", "finish", "activeFinish True" }, events);
        }
        finally
        {
            GameplayEventsManager.OnBossDeadE -= onBossDead;
            GameplayEventsManager.OnFinishE -= onFinish;
            GameplayEventsManager.OnSetActiveFinishE -= onActiveFinish;
        }
    }
}
