/*
 * Runs each boss state action on its own in a small arena: a floor, a hero at the origin and a
 * boss to its right. Each action is hosted by a PlayMaker FSM that UnitBuilder builds. The engine
 * is then advanced by simulated seconds and the checks read the active state name, positions, the
 * skeleton animation, audio and event logs. Chain links actions into states S0, S1 and so on, so
 * one case can watch one action hand over to the next. Choices restarts a host many times to
 * sample the random branch an action takes, and Weapon gives a five-round holder, so one shot
 * shows as ammo 4.
 */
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
    /// <summary>
    /// Set by Arena and reused by the helpers; boss also owns every weapon attack that Weapon
    /// builds.
    /// </summary>
    Unit hero, boss;
    /// <summary>
    /// Machine built by the last Run, Chain or Choices; the asserts read its ActiveStateName.
    /// </summary>
    Fsm fsm;
    static FsmEvent E(string name) => new FsmEvent(name);
    static readonly FsmEvent Next = E("next");
    /// <summary>
    /// Name of the animation playing on track 0 of the boss skeleton.
    /// </summary>
    string Anim => boss.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name;

    /// <summary>
    /// By default the boss stands on the floor 10 units right of the hero.
    /// </summary>
    void Arena(float bossX = 10, float bossY = 0)
    {
        UnitBuilder.Floor(0);
        hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        boss = UnitBuilder.Unit("Boss", new Vector3(bossX, bossY, 0), false);
    }

    /// <summary>
    /// One Step lets the units settle before the state starts. The action then runs for the given
    /// seconds, and events lists the names the single state may leave by.
    /// </summary>
    void Run(FsmStateAction action, float seconds, params string[] events)
    {
        Engine.Step();
        fsm = UnitBuilder.State(boss, action, events);
        Engine.Run(seconds);
    }

    /// <summary>States S0, S1... running the actions in turn, each leaving on "next"; gives S0.</summary>
    FsmState Chain(params FsmStateAction[] actions)
    {
        Engine.Step();
        fsm = UnitBuilder.Fsm(boss);
        // State S{i} moves to S{i+1} on "next". The extra empty state after the last action marks
        // the end, so reaching S2 after two actions means both finished.
        var states = actions.Select((action, i) => fsm.AddState("S" + i, action).AddTransition(Next, "S" + (i + 1))).ToArray();
        fsm.AddState("S" + actions.Length);
        return states[0];
    }

    /// <summary>
    /// Counts how often each event is taken. Toggling the component off and on restarts the machine
    /// so the action chooses again, and the state name it lands in is the event it chose. Every
    /// possible event must be listed, or the dictionary increment throws for a missing key.
    /// </summary>
    Dictionary<string, int> Choices(FsmStateAction action, int times, params string[] events)
    {
        var chooser = UnitBuilder.Unit("Chooser", Vector3.zero, false);
        fsm = UnitBuilder.State(chooser, action, events);
        var component = chooser.GetComponent<PlayMakerFSM>();
        // One step starts the machine before sampling begins.
        Engine.Step();
        var counts = events.ToDictionary(e => e, e => 0);
        for (int i = 0; i < times; i++)
        {
            component.enabled = false;
            component.enabled = true;
            counts[fsm.ActiveStateName]++;
        }
        return counts;
    }

    WeaponHolder Weapon(GameObject parent)
    {
        // The bullet prefab is registered only if none is loaded yet, so repeated calls share one
        // prefab.
        if (Resources.Load<Bullet>("Bullet/Bullet_GUN") == null)
        {
            var prefab = Engine.Prefab(new GameObject("Bullet_GUN"));
            prefab.AddComponent<PooledObject>();
            Resources.Add("Bullet/Bullet_GUN", prefab.AddComponent<Bullet>());
        }
        var holder = UnitBuilder.Child(parent, "Weapon", new Vector3(1, 4, 0)).AddComponent<WeaponHolder>();
        (holder.maxAmmo, holder.charAnimation) = (5, boss.characterAnim);
        holder.attack = UnitBuilder.Attack(boss, "shoot", UnitBuilder.Damage(5));
        return holder;
    }

    [Theory]
    [InlineData(Boss1Attack.Punch, 20, 56, 24)]
    [InlineData(Boss1Attack.Charge, 80, 0, 20)]
    [InlineData(Boss1Attack.Grab, 25, 37.5, 37.5)]
    public void Boss1ChoosesItsNextAttackFromThePreviousOne(Boss1Attack previous, double punch, double grab, double charge)
    {
        // 1000 samples divided by 10 give percentages, and each must be within 6 points of the
        // row. For example, after Punch the split is about 20% punch, 56% grab and 24% charge.
        var action = new BossCheckHeroAction { previousAttack = new FsmEnum { Value = previous }, onPunch = E("punch"), onGrab = E("grab"), onCharge = E("charge") };
        var counts = Choices(action, 1000, "punch", "grab", "charge");
        Assert.Equal(new[] { punch, grab, charge }, counts.Values.Select(n => n / 10.0), (a, b) => System.Math.Abs(a - b) < 6);
    }

    [Fact]
    public void Boss1ChasesThePlayerToPunchRangeAndGivesUpAfterItsTime()
    {
        // The boss starts 20 units away and runs at 20 per second. It must stop 3 to 4.5 units
        // from the hero, leave by "found" and record Punch as the previous attack.
        Arena(bossX: 20);
        Engine.Wire(boss.gameObject.AddComponent<Boss1Behaviour>(), "chaseHeight", 10f);
        Engine.Wire(boss.GetComponent<Boss1Behaviour>(), "chaseMinimalDistance", 16f);
        var previous = new FsmEnum { Value = Boss1Attack.Charge };
        Run(new BossChase { previousAttack = previous, anim = "run", chaseDuration = 3, chaseSpeed = 20, onFound = E("found") }, 1.5f, "found");
        Assert.Equal("found", fsm.ActiveStateName);
        Assert.InRange(boss.movement.GetPositionX(), 3, 4.5f);
        Assert.Equal(Boss1Attack.Punch, previous.Value);

        // With gravity off, the hero floats 30 units up, out of the chase's reach. The only way
        // out is "finished" once the one-second chase time runs out.
        hero.GetComponent<Character>().gravity.gravity = 0;
        hero.transform.position = new Vector3(0, 30, 0);
        Run(new BossChase { previousAttack = previous, anim = "run", chaseDuration = 1, chaseSpeed = 20, onFinished = E("finished") }, 1.2f, "finished");
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Fact]
    public void TheBossPunchesWithASpecialAttackAndClawsWithAGroundAttack()
    {
        Arena(bossX: 3);
        boss.attackInfoHolder.specialAttacks = new[] { UnitBuilder.Attack(boss, "punch", UnitBuilder.Damage(20)) };
        boss.attackInfoHolder.groundAttacks = new[] { UnitBuilder.Attack(boss, "claw", UnitBuilder.Damage(20)) };
        // The boss, 3 units to the hero's right, faces left toward it, with FlipX off so its hit
        // boxes point the same way.
        boss.characterAnim.SetFacing(false);
        boss.attackInfoHolder.FlipX = false;
        int hits = 0;
        hero.health.onHitE += (dmg, position) => hits++;
        // Punch and then claw each land once: two hits, and the chain ends in S2 within 2.2
        // seconds.
        Chain(new BossPunch { onFinished = Next }, new BossClaw { onFinished = Next });
        Engine.Run(2.2f);
        Assert.Equal((2, "S2"), (hits, fsm.ActiveStateName));
    }

    [Fact]
    public void Boss1ChargesUntilItCrashesIntoTheWallDropsASmallHealthPickupAndIsDizzy()
    {
        Arena(bossX: 10);
        hero.transform.position = new Vector3(20, 0, 0);
        Resources.Add("Pickable/Health_Small", Engine.Prefab(new GameObject("Health_Small")).AddComponent<HealthItem>());
        // The wall's near face is at x 39 and the crash box looks 3 units ahead. That is why the
        // boss is expected to stop between 35 and 36.5, with the hero at x 20 already passed.
        UnitBuilder.Wall(new Vector3(40, 10, 0), new Vector3(2, 20, 2));
        var crash = UnitBuilder.Child(boss.gameObject, "Crash", new Vector3(0, 4, 0)).AddComponent<BossChargeHitBox>();
        crash.flippable = crash.gameObject.AddComponent<FlippableTransform>();
        (crash.layerMask, crash.detectionDistance) = (UnitBuilder.EnvironmentMask, 3);
        var charge = UnitBuilder.Attack(boss, "charge", UnitBuilder.Damage(30));
        boss.attackInfoHolder.groundAttacks = new[] { charge };
        FsmEnum previous = new FsmEnum(), previous2 = new FsmEnum();
        Chain(new BossCharge { previousAttack = previous, previousAttack2 = previous2, directionVar = new FsmEnum(), preAnim = "ready", loopAnim = "run", chargeSpeed = 20, onCrashed = Next },
            new BossKnocked { chargeEndAnim = "crash", staggerStartAnim = "dizzy_start", staggerLoopAnim = "dizzy", staggerEndAnim = "dizzy_end", staggerLoopDuration = 2, onFinished = Next });
        Engine.Run(2.7f);
        Assert.Equal("S1", fsm.ActiveStateName);
        Assert.InRange(boss.movement.GetPositionX(), 35, 36.5f);
        Assert.False(charge.gameObject.activeSelf);
        Assert.True(Object.FindObjectOfType<HealthItem>().transform.position.y < 18);
        // A single charge records Charge in both the first-boss and second-boss previous-attack
        // slots.
        Assert.Equal((Boss1Attack.Charge, Boss2Attack.Charge), ((Boss1Attack)previous.Value, (Boss2Attack)previous2.Value));
        Engine.Run(2.5f);
        Assert.Equal("dizzy", Anim);
        // The wind-up plays bossReady three times, then come the charge, the metal impact on the
        // wall and the dizzy sound. The dizzy sound is stopped only after the 2-second stagger
        // loop ends.
        Assert.Equal(new[] { "bossReady", "bossReady", "bossReady", "charge", "metalImpact", "bossDizzy" }, AudioController.Played);
        Engine.Run(2.5f);
        Assert.Equal(new[] { "bossDizzy" }, AudioController.Stopped);
        Assert.Equal("S2", fsm.ActiveStateName);
    }

    [Theory]
    [InlineData(0, "S2")]
    [InlineData(8, "check")]
    public void Boss1ChargesGrabsAndThrowsThePlayerFromTheMiddleOfTheScreen(float bossX, string state)
    {
        Arena(bossX);
        hero.transform.position = new Vector3(-8, 0, 0);
        new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<MainCameraController>();
        var grabber = UnitBuilder.Child(boss.hitboxContainer.gameObject, "Grabber", new Vector3(2, 4, 0)).AddComponent<GrabberHitbox>();
        (grabber.unit, grabber.layerMask, grabber.detectionDistance) = (boss, 1, 2);
        grabber.flippable = grabber.gameObject.AddComponent<FlippableTransform>();
        var hand = UnitBuilder.Child(boss.hitboxContainer.gameObject, "Hand", new Vector3(2, 2, 0)).AddComponent<FlippableTransform>();
        Engine.Wire(boss.gameObject.AddComponent<Boss1Behaviour>(), "grabTransform", hand.transform);
        boss.attackInfoHolder.grabAttacks = new[] { UnitBuilder.Attack(boss, "throw", UnitBuilder.Damage(25)) };
        // Marks the hero's box as grabbable so the grabber can catch it.
        hero.health.GetComponent<GrabbableHitBox>().isGrabbable = true;
        var grabbed = new FsmObject();
        int hits = 0;
        hero.health.onHitE += (dmg, position) => hits++;
        var charge = Chain(new BossChargeGrab { previousAttack = new FsmEnum(), directionVar = new FsmEnum(), grabbedUnit = grabbed, chargeGrabAnim = "grab_run", preChargeDuration = 0.3f, chargeDuration = 1, chargeSpeed = 20, onGrab = Next, onCheck = E("check") },
            new BossGrab { grabbedUnit = grabbed, grabAnim = "hold", throwAnim = "throw", grabDuration = 1, onFinished = Next });
        // Only the charge state leads to "check", so a charge that grabs nothing has a state to
        // end in.
        charge.AddTransition(E("check"), "check");
        fsm.AddState("check");
        Engine.Run(0.8f);
        // From x 0 the hero at -8 is caught within 0.8 s. The grabbed box is stored, the hero is
        // parented under the hand, and after the throw the boss faces right and one hit has
        // landed. From x 8 the charge ends in "check" instead.
        if (bossX == 0)
        {
            Assert.Equal(("S1", hero.health.GetComponent<GrabbableHitBox>(), hand.transform), (fsm.ActiveStateName, grabbed.Value, hero.transform.parent));
            Engine.Run(2f);
            Assert.Equal((true, 1), (boss.characterAnim.isFacingRight, hits));
        }
        Assert.Equal(state, fsm.ActiveStateName);
    }

    [Fact]
    public void TheStaggerWithoutLandingStopsTheDizzySoundAtZeroHealthAndADeadBossSkipsIt()
    {
        Arena();
        Run(new BossKnockedNoLand { staggerStartAnim = "dizzy_start", staggerLoopAnim = "dizzy", staggerEndAnim = "dizzy_end", staggerLoopDuration = 1, onFinished = E("finished") }, 0.5f, "finished");
        // Zero health during the stagger stops bossDizzy at once. The state still finishes its
        // one-second loop and end animation, leaving by "finished" within 2.6 more seconds.
        GameplayEventsManager.OnZeroHealth();
        Assert.Equal(new[] { "bossDizzy" }, AudioController.Stopped);
        Engine.Run(2.6f);
        Assert.Equal("finished", fsm.ActiveStateName);

        // A unit already at zero health leaves BossKnocked on its first step.
        hero.health.Damage(hero.health.maxHealth);
        var dead = UnitBuilder.State(hero, new BossKnocked { onFinished = E("finished") }, "finished");
        Engine.Step();
        Assert.Equal("finished", dead.ActiveStateName);
    }

    [Fact]
    public void Boss2HidesThenPicksAnActionByWeight()
    {
        Arena();
        // Weights 0 and 1 always choose dash. The boss first hides at x -1000 and is still in
        // Action after 1.5 s, then leaves by dash before 2.1 s.
        Run(new BossCheckHeroAction2 { previousAttack = new FsmEnum { Value = Boss2Attack.Spit }, actionType = new[] { E("spit"), E("dash") }, actionProbability = new[] { 0, 1 } }, 1.5f, "spit", "dash");
        Assert.Equal((-1000, "Action"), (boss.transform.position.x, fsm.ActiveStateName));
        Engine.Run(0.6f);
        Assert.Equal("dash", fsm.ActiveStateName);
    }

    [Fact]
    public void Boss2TeleportsToAPresetSpotAndEmergesBesideThePlayerAtGroundHeightAwayFromBlockedSides()
    {
        Arena();
        var arena = new GameObject("Arena");
        var ground = UnitBuilder.Child(arena, "Ground", Vector3.zero).AddComponent<BossPositionTransform>();
        var spot = UnitBuilder.Child(arena, "Spot", new Vector3(30, 12, 0)).AddComponent<BossPositionTransform>();
        Engine.Wire(ground, "positionTransform", ground.transform);
        Engine.Wire(spot, "positionTransform", spot.transform);
        Engine.Wire(boss.gameObject.AddComponent<Boss2Behaviour>(), "groundTransform", ground);
        Engine.Wire(boss.GetComponent<Boss2Behaviour>(), "positionTransforms", new[] { spot });
        // With one preset spot at (30, 12), BossPosition moves the boss to x 30 facing left,
        // toward the hero at the origin.
        Run(new BossPosition(), 0.01f);
        Assert.Equal((30, false), (boss.transform.position.x, boss.characterAnim.isFacingRight));

        var blocked = new GameObject("Blocked") { layer = 15 };
        blocked.AddComponent<BoxCollider2D>().size = new Vector2(2, 10);
        for (int i = 0; i < 8; i++)
        {
            // The side alternates -1, 1, -1, ... over eight runs. When side is -1 the blocker sits
            // at x 4, and the boss must emerge between x -6 and -3 at ground height. The layer-15
            // collider marks the blocked side.
            int side = i % 2 * 2 - 1;
            blocked.transform.position = new Vector3(-4 * side, 0, 0);
            // The boss is parked far away and its old machine removed, so each run's position
            // comes only from a fresh BossEmerge.
            boss.transform.position = new Vector3(-1000, -1000, 0);
            Object.Destroy(boss.GetComponent<PlayMakerFSM>());
            Run(new BossEmerge { minOffset = 3, maxOffset = 6 }, 0.5f);
            Assert.InRange(boss.transform.position.x * side, 3, 6);
            Assert.Equal(0, boss.transform.position.y, 1);
        }
    }

    [Fact]
    public void Boss2SpitsAVolleyFromEveryWeaponAndRecordsIt()
    {
        Arena();
        var weapons = new[] { Weapon(boss.gameObject), Weapon(boss.gameObject) };
        boss.attackInfoHolder.weapon = weapons;
        var previous = new FsmEnum { Value = Boss2Attack.Charge };
        Run(new BossShoot { previousAttack2 = previous, anim = "spit", onFinished = E("finished") }, 0.5f, "finished");
        // Each of the two weapons fires one round (5 to 4), and Spit replaces Charge as the second
        // boss's previous attack.
        Assert.Equal(new[] { 4, 4 }, weapons.Select(w => w.ammo));
        Engine.Run(0.6f);
        Assert.Equal(("finished", Boss2Attack.Spit), (fsm.ActiveStateName, (Boss2Attack)previous.Value));
    }

    [Fact]
    public void Boss2DashesForwardWithItsAttackOn()
    {
        Arena(bossX: 0);
        var dash = UnitBuilder.Attack(boss, "dash", UnitBuilder.Damage(10));
        boss.attackInfoHolder.groundAttacks = new[] { dash };
        // The dash animation lasts 1.5 s. At 0.8 s, past the 0.5 s wind-up, the dash attack is on.
        // By 1.6 s it is off and the boss has moved about 10 units (0.5 s at 20), in line with the
        // 9 to 11 range.
        SkeletonAnimation.SetAnimationLength("dash_anim", 1.5f);
        Run(new BossChargeDash { chargeAnim = "dash_anim", preChargeDuration = 0.5f, chargeDuration = 0.5f, chargeSpeed = 20, onFinished = E("finished") }, 0.8f, "finished");
        Assert.True(dash.gameObject.activeSelf);
        Engine.Run(0.8f);
        Assert.False(dash.gameObject.activeSelf);
        Assert.InRange(boss.movement.GetPositionX(), 9, 11);
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Theory]
    [InlineData(0, 0.5f)]
    [InlineData(0, 1.5f)]
    [InlineData(1, 0.5f)]
    [InlineData(2, 0.5f)]
    [InlineData(3, 0.5f)]
    [InlineData(4, 0.2f)]
    [InlineData(5, 0.5f)]
    [InlineData(5, 0.5f, 100)]
    [InlineData(6, 0.5f)]
    [InlineData(6, 0.5f, 100)]
    [InlineData(7, 0.5f)]
    [InlineData(8, 0.5f)]
    [InlineData(9, 0.5f)]
    public void ABossStateLeftEarlyLeavesNoAttackNoSlowSpeedAndNoLateEvent(int kind, float leaveAt, float reach = 1)
    {
        // Each row starts one action, sends "away" partway through and runs 2 more seconds. A late
        // "next" would move the machine from away to S1, so staying in away, speed back at 10 and
        // the ground attack off show that the action cleaned up on exit. A reach of 100 makes the
        // flying actions count as arrived at once.
        Arena(bossX: 0);
        new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<MainCameraController>();
        var attack = UnitBuilder.Attack(boss, "run", UnitBuilder.Damage(10));
        boss.attackInfoHolder.groundAttacks = new[] { attack };
        boss.attackInfoHolder.weapon = new[] { Weapon(boss.gameObject) };
        var crash = UnitBuilder.Child(boss.gameObject, "Crash", Vector3.zero).AddComponent<BossChargeHitBox>();
        crash.flippable = crash.gameObject.AddComponent<FlippableTransform>();
        var up = new Vector3(0, 30, 0);
        FsmStateAction[] actions = {
            new BossCharge { previousAttack = new FsmEnum(), previousAttack2 = new FsmEnum(), directionVar = new FsmEnum(), preAnim = "ready", loopAnim = "run", chargeSpeed = 20, onCrashed = Next },
            new BossChargeDash { chargeAnim = "dash", preChargeDuration = 0.2f, chargeDuration = 2, chargeSpeed = 20, onFinished = Next },
            new BossShoot { previousAttack2 = new FsmEnum(), anim = "spit", onFinished = Next },
            new BossShootSingle { triggerMethod = "", onFinished = Next },
            new BossChargeGrab { previousAttack = new FsmEnum(), directionVar = new FsmEnum(), chargeGrabAnim = "grab", preChargeDuration = 0.3f, onFinished = Next },
            new BossExplodePosition { preAnim = "fly", loopAnim = "hover", directionVar = new FsmEnum(), targetOffset = up, targetTreshold = reach, onPosition = Next },
            new BossHorizontalPosition { preAnim = "fly", loopAnim = "hover", directionVar = new FsmEnum(), targetMin = up, targetMax = up, targetTreshold = reach, onPosition = Next },
            new BossFall { anim = "fall", onGrounded = Next }, new BossIdle { anim = "idle", onFinished = Next }, new BossIntro { anim = "intro", onFinished = Next } };
        Chain(actions[kind]).AddTransition(E("away"), "away");
        fsm.AddState("away").AddTransition(Next, "S1");
        Engine.Run(leaveAt);
        fsm.Event(E("away"));
        Engine.Run(2);
        Assert.Equal(("away", 10f, false), (fsm.ActiveStateName, boss.movement.GetSpeed(), attack.gameObject.activeSelf));
    }

    [Theory]
    [InlineData("Vertical", 0)]
    [InlineData("Horizontal", 1)]
    [InlineData("Furniture", 2)]
    public void Boss3FiresItsWeaponAndTriggersTheNamedArenaWeapon(string trigger, int fired)
    {
        Arena();
        var weapon = Weapon(boss.gameObject);
        weapon.attack.animationName = "shoot_laser";
        boss.attackInfoHolder.weapon = new[] { weapon };
        var behaviour = UnitBuilder.Child(boss.gameObject, "Boss3", Vector3.zero).AddComponent<Boss3Behaviour>();
        var fields = new[] { "verticalLaser", "horizontalLaser", "furniture" };
        var arena = fields.Select(field => Weapon(behaviour.gameObject)).ToArray();
        for (int i = 0; i < 3; i++) Engine.Wire(behaviour, fields[i], arena[i]);
        Run(new BossShootSingle { triggerMethod = trigger, onFinished = E("finished") }, 0.5f, "finished");
        Assert.Equal(("shoot_laser", 4), (Anim, weapon.ammo));
        // Only the arena weapon named by the trigger fires (0 vertical, 1 horizontal, 2
        // furniture), and the other two keep 5 rounds.
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == fired ? 4 : 5), arena.Select(w => w.ammo));
        Engine.Run(0.6f);
        Assert.Equal("finished", fsm.ActiveStateName);
    }

    [Fact]
    public void AFlyingBossFliesToAPointInItsBoxOrOffsetFromThePlayerFacingThePlayer()
    {
        Arena(bossX: 0, bossY: 10);
        boss.GetComponent<Character>().gravity.gravity = 0;
        hero.transform.position = new Vector3(30, 0, 0);
        // The target box collapses to (20, 15) with the hero at x 30. The boss moves right toward
        // both, so it plays fly_forward, and it arrives within 1.5 units.
        Run(new BossHorizontalPosition { preAnim = "fly", loopAnim = "hover", directionVar = new FsmEnum(), targetMin = new Vector3(20, 15, 0), targetMax = new Vector3(20, 15, 0), targetTreshold = 1, onPosition = E("position") }, 1f, "position");
        Assert.Equal(("fly_forward", true), (Anim, boss.characterAnim.isFacingRight));
        Engine.Run(4f);
        Assert.Equal("position", fsm.ActiveStateName);
        Assert.InRange((boss.transform.position - new Vector3(20, 15, 0)).magnitude, 0, 1.5f);

        SkeletonAnimation.SetAnimationLength("hover", 3);
        Object.Destroy(boss.GetComponent<PlayMakerFSM>());
        // An offset of (-20, 10) from the hero at x 30 gives the point (10, 10). The boss flies
        // left while still facing the hero, so it plays fly_backward. When the hero moves to x 0
        // the boss turns to face left, and the position checked stays near (10, 10).
        Run(new BossExplodePosition { preAnim = "fly", loopAnim = "hover", directionVar = new FsmEnum(), targetOffset = new Vector3(-20, 10, 0), targetTreshold = 1, onPosition = E("position") }, 0.5f, "position");
        Assert.Equal(("fly_backward", true), (Anim, boss.characterAnim.isFacingRight));
        Engine.Run(2f);
        hero.transform.position = new Vector3(0, 0, 0);
        Engine.Run(0.1f);
        Assert.False(boss.characterAnim.isFacingRight);
        Assert.InRange((boss.transform.position - new Vector3(10, 10, 0)).magnitude, 0, 1.5f);
        Engine.Run(3f);
        Assert.Equal("position", fsm.ActiveStateName);
    }

    [Fact]
    public void TheIntroIdlesAndFallsPlayTheirAnimationsThenFinish()
    {
        Arena(bossY: 20);
        var other = UnitBuilder.Unit("Other", new Vector3(20, 20, 0), false);
        var idle = UnitBuilder.State(hero, new BossIdle { anim = "idle", onFinished = E("finished") }, "finished");
        var timed = UnitBuilder.State(UnitBuilder.Unit("Idler", new Vector3(-20, 0, 0), false), new BossIdleTimed { anim = "idle", idleCount = 3, onFinished = E("finished") }, "finished");
        var fall2 = UnitBuilder.State(other, new BossFall2 { anim = "drop", onGrounded = E("grounded") }, "grounded");
        // Four hosts run side by side. Each of the two falls lands once, giving two fallLand
        // sounds and two BlownGrounded shakes. BossIdle is done within about 1.2 s, while
        // BossIdleTimed with three idle loops needs more time.
        Run(new BossFall { anim = "fall", onGrounded = E("grounded") }, 0.2f, "grounded");
        Assert.Equal(("fall_start", "Action"), (Anim, fall2.ActiveStateName));
        Engine.Run(1f);
        Assert.Equal(("grounded", "fall_loop", "grounded"), (fsm.ActiveStateName, Anim, fall2.ActiveStateName));
        Assert.Equal(new[] { "fallLand", "fallLand" }, AudioController.Played);
        Assert.Equal(new[] { "BlownGrounded", "BlownGrounded" }, ProCamera2DShake.Shakes);
        Assert.Equal(("finished", "Action"), (idle.ActiveStateName, timed.ActiveStateName));
        Engine.Run(2f);
        Assert.Equal("finished", timed.ActiveStateName);

        var intro = UnitBuilder.State(other, new BossIntro { anim = "intro", onFinished = E("finished") }, "finished");
        Engine.Run(1.1f);
        Assert.Equal("finished", intro.ActiveStateName);
    }

    [Fact]
    public void TheBossTakesDamageAndSignalsAHitPastItsThresholdOrItsDeath()
    {
        Arena(bossX: 3);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(10));
        // With the threshold at 25, the first 10-damage hit stays in Action and the second moves
        // to "hit". A plain BossHitAction then takes 100 damage and leaves by "dead".
        Run(new BossHitAction { isThreshold = true, hitThreshold = 25, isOverride = true, overrideMultiplier = 1.5f, onHit = E("hit"), onDead = E("dead") }, 0.1f, "hit", "dead");
        var states = new List<string>();
        foreach (int damage in new[] { 10, 10, 100 })
        {
            if (damage == 100) Run(new BossHitAction { onHit = E("hit"), onDead = E("dead") }, 0.1f, "hit", "dead");
            punch.damageInfo.damage = damage;
            // The attack is turned on for one step and then off, so each loop deals exactly one
            // hit.
            hero.attackInfoHolder.ActivateAttack(punch);
            Engine.Step();
            hero.attackInfoHolder.DectivateAttack(punch);
            Engine.Step();
            states.Add(fsm.ActiveStateName);
        }
        Assert.Equal(new[] { "Action", "hit", "dead" }, states);
    }

    [Fact]
    public void TheWeightedBranchesPickByTheirThresholdsAndWeights()
    {
        // Thresholds 0.3 and 1.01 make "a" come up about 30% of 400 draws (120, with 80 to 160
        // allowed). When no threshold can be met, the first event is taken every time.
        var wall = Choices(new BossChargeWallCheck { fsmEvent = new[] { E("a"), E("b") }, eventProbability = new[] { 0.3f, 1.01f } }, 400, "a", "b");
        Assert.InRange(wall["a"], 80, 160);
        var fallback = Choices(new BossChargeWallCheck { fsmEvent = new[] { E("a"), E("b") }, eventProbability = new[] { -1f, -1f } }, 10, "a", "b");
        Assert.Equal(10, fallback["a"]);

        // Weights 0, 1 and 3 never choose "a" and choose "b" about a quarter of 400 draws (100,
        // with 60 to 140 allowed).
        var weighted = Choices(new BossCheckHeroAction3 { actionType = new[] { E("a"), E("b"), E("c") }, actionProbability = new[] { 0, 1, 3 } }, 400, "a", "b", "c");
        Assert.Equal(0, weighted["a"]);
        Assert.InRange(weighted["b"], 60, 140);
    }

    [Fact]
    public void TheBossDiesInSlowMotionThenTheOutroDialogPlaysBeforeTheFinish()
    {
        SceneManager.LoadScene("Chapter_1_Boss");
        var dialog = new GameObject("Dialog").AddComponent<DialogController>();
        // The one dialog line is triggered by Chapter_1_Boss_Outro, matching the scene loaded
        // first, so the outro has a dialog to play.
        dialog.dialogText = new TextAsset("[{\"ID\":\"1\",\"Trigger\":\"Chapter_1_Boss_Outro\",\"Order\":0,\"Background\":0,\"Character\":[],\"ActiveCharacter\":0,\"En\":\"Done.\",\"Id\":\"Selesai.\"}]");
        Arena();
        var events = new List<string>();
        GameplayEventsManager.SingleEvent onBossDead = () => events.Add("bossDead"), onFinish = () => events.Add("finish");
        GameplayEventsManager.SingleBool onActiveFinish = isActive => events.Add("activeFinish " + isActive);
        GameplayEventsManager.OnBossDeadE += onBossDead;
        GameplayEventsManager.OnFinishE += onFinish;
        GameplayEventsManager.OnSetActiveFinishE += onActiveFinish;
        // On death, time slows to 0.1, the boss faces left and bossDead fires at once. With the
        // dialog up, time is at 0. Skipping the dialog brings it back to 1, and only then come
        // finish and activeFinish True.
        Run(new BossOutro { anim = "dead" }, 0.1f);
        Assert.Equal((0.1f, false), (Time.timeScale, boss.characterAnim.isFacingRight));
        Assert.Equal(new[] { "bossDead" }, events);
        Engine.Run(40f);
        Assert.Equal(("dead", 0f, true), (Anim, Time.timeScale, dialog.IsDialog()));
        dialog.SkipDialog();
        Engine.Run(0.1f);
        // The handlers are detached before the asserts so these static events keep no delegates
        // from this case.
        GameplayEventsManager.OnBossDeadE -= onBossDead;
        GameplayEventsManager.OnFinishE -= onFinish;
        GameplayEventsManager.OnSetActiveFinishE -= onActiveFinish;
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new[] { "bossDead", "finish", "activeFinish True" }, events);
    }
}
