/*
 * Drives enemy behaviour through PlayMaker FSMs and asserts on the results. Each fact builds a
 * scene with UnitBuilder, puts enemy actions into named states joined by events, then advances
 * time with Engine.Step or Engine.Run. It then checks things such as the active state, health,
 * position, velocity, animation names, and recorded sounds or camera shakes. The damage,
 * damagePosition and direction fields are handed to many actions in one FSM, so a value written by
 * one action is read by the others. Hit fills the two damage fields before sending an event, and
 * Steps can record the order of states passed through. MeleeCycle, Flyer and Ledge are set-ups
 * shared by several facts.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using HutongGames.PlayMaker;
using Solvorio.Gameplay;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit creates a fresh instance for each fact, so every fact gets its own copies of the three Fsm
/// variable fields below.
/// </summary>
public class EnemyTests : World
{
    /// <summary>
    /// Every call builds a new FsmEvent from the name, so actions and transitions in these FSMs are
    /// tied together by event name rather than by sharing one instance.
    /// </summary>
    static FsmEvent E(string name) => new FsmEvent(name);

    /// <summary>
    /// Holds the DamageInfo of the latest hit. Hit writes it and the damage-aware actions read it.
    /// Some facts check it is back to null once a hit was handled, or that it still holds the
    /// punch's damage.
    /// </summary>
    readonly FsmObject damage = new FsmObject();
    /// <summary>
    /// Hit sets this to the attacker's x at height 4; only the x changes between calls.
    /// </summary>
    readonly FsmVector3 damagePosition = new FsmVector3();
    /// <summary>
    /// Starts at NONE, so the LEFT read after patrol or wind-up shows an action wrote it.
    /// </summary>
    readonly FsmEnum direction = new FsmEnum { Value = Direction.NONE };

    /// <summary>Frames of 1/60 s of real time (a hit-stop stops Engine.Run); the states the FSM passed through.</summary>
    static string[] Steps(float seconds, Fsm fsm = null)
    {
        // A name is added only when it differs from the last one added, so the result is the
        // sequence of distinct states, not one entry per frame.
        var seen = new System.Collections.Generic.List<string>();
        // The frame count is seconds times 60: Steps(5) runs 300 frames. A product that is not
        // whole rounds up, since the loop runs while i is below it.
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Step();
            // Read after each step, so the state active before the first frame is never seen; the
            // first entry is the state after one frame.
            if (fsm != null && seen.LastOrDefault() != fsm.ActiveStateName) seen.Add(fsm.ActiveStateName);
        }
        return seen.ToArray();
    }

    /// <summary>The hit that the FSM's hit-forward would store, then its event.</summary>
    void Hit(Fsm fsm, DamageInfo dmg, float fromX, bool attackerFacingRight = true, string e = "HIT")
    {
        // A fresh attacker at (fromX, 0) is built for each hit, and its characterAnim goes into
        // the damage so actions can read where the attacker stands and which way it faces.
        dmg.character = UnitBuilder.Unit("Attacker", new Vector3(fromX, 0, 0), false).characterAnim;
        // Facing matters to shields. From x 0 facing right, a hit is frontal on an enemy at 3
        // facing left. From x 6 facing left, it lands behind that enemy.
        dmg.character.isFacingRight = attackerFacingRight;
        // Both slots are filled before the event, so the state entered by the event finds the hit
        // at once.
        damage.Value = dmg;
        damagePosition.Value = new Vector3(fromX, 4, 0);
        // Only the state active at this moment handles the event, through its own transitions.
        fsm.Event(E(e));
    }

    /// <summary>The melee enemy's claw and the cycle its FSM holds: wind-up and recovery for the
    /// actionTime they set, the strike between; a hit they forward goes to Hurt.</summary>
    Fsm MeleeCycle(Unit enemy, EnemyPreAttack pre, EnemyGroundAttack strike, EnemyPostAttack post)
    {
        // Gives the enemy exactly one ground attack, a claw dealing 10. The shielded variant shows
        // it as claw_shield.
        enemy.attackInfoHolder.groundAttacks = new[] { UnitBuilder.Attack(enemy, "claw", UnitBuilder.Damage(10)) };
        // The chained assignment makes pre.actionTime, post.actionTime and both countdown times
        // the same FsmFloat. Whatever the wind-up or recovery writes into it is what each
        // countdown reads.
        var time = pre.actionTime = post.actionTime = new FsmFloat();
        // Both phases ask for the idle clip, which the shield variants show as idle_shield.
        pre.anim = post.anim = AnimationNames.idle;
        // Only the wind-up gets the direction variable. The tank fact reads LEFT there with the
        // hero at x 0 and the enemy at 3.
        pre.directionVar = direction;
        // All three phases share the damage slot, position and HIT event, so a hit in any phase
        // can lead to Hurt.
        pre.damage = strike.damage = post.damage = damage;
        pre.damagePosition = strike.damagePosition = post.damagePosition = damagePosition;
        pre.onHit = strike.onHit = post.onHit = E("HIT");
        // Only the strike ends by its own event; the wind-up and recovery end when their
        // countdowns raise GO.
        strike.onFinished = E("DONE");
        var fsm = UnitBuilder.Fsm(enemy);
        // GO is raised by both countdowns. Each state maps it on its own: Pre goes to Attack, and
        // Post goes back to Pre.
        fsm.AddState("Pre", pre, new CountdownAction { countdownTime = time, onFinished = E("GO") }).AddTransition(E("GO"), "Attack").AddTransition(E("HIT"), "Hurt");
        fsm.AddState("Attack", strike).AddTransition(E("DONE"), "Post").AddTransition(E("HIT"), "Hurt");
        fsm.AddState("Post", post, new CountdownAction { countdownTime = time, onFinished = E("GO") }).AddTransition(E("GO"), "Pre").AddTransition(E("HIT"), "Hurt");
        // Hurt has no actions and no exits, so once hurt the cycle stays stopped.
        fsm.AddState("Hurt");
        return fsm;
    }

    /// <summary>
    /// Attack holds CHASE and ATTACK transitions to Chase, yet its only action is a countdown.
    /// Ending in Watch therefore shows that neither check action raised its event after its state
    /// was left.
    /// </summary>
    [Fact]
    public void ChecksChaseThenAttackWhenThePlayerComesNearAndRaiseNothingOnceLeft()
    {
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", new Vector3(40, 0, 0), true);
        var enemy = UnitBuilder.Enemy("Enemy", Vector3.zero);
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Watch", new ChaseCheckAction { onChase = E("CHASE") }).AddTransition(E("CHASE"), "Chase");
        fsm.AddState("Chase", new GroundAttackCheckAction { onGroundAttack = E("ATTACK") }).AddTransition(E("ATTACK"), "Attack");
        fsm.AddState("Attack", new CountdownAction { countdownTime = new FsmFloat { Value = 2 }, onFinished = E("DONE") })
            .AddTransition(E("DONE"), "Watch").AddTransition(E("CHASE"), "Chase").AddTransition(E("ATTACK"), "Chase");

        // With the hero 40 away, a second of checking raises nothing.
        Engine.Run(1f);
        Assert.Equal("Watch", fsm.ActiveStateName);
        // At 20 away, the chase check fires within 0.6 s.
        hero.transform.position = new Vector3(20, 0, 0);
        Engine.Run(0.6f);
        Assert.Equal("Chase", fsm.ActiveStateName);
        // At 4 away, the ground-attack check fires.
        hero.transform.position = new Vector3(4, 0, 0);
        Engine.Run(1.6f);
        Assert.Equal("Attack", fsm.ActiveStateName);
        // With the hero at 60, only the 2 s countdown is left, and its DONE returns to Watch.
        hero.transform.position = new Vector3(60, 0, 0);
        Engine.Run(1.5f);
        Assert.Equal("Watch", fsm.ActiveStateName);
    }

    /// <summary>
    /// The lower floor spans x -20 to 20, and the upper floor is raised and centred at x 30, its
    /// left end sampled at (25, 5). The right edge at 20 faces the upper floor and is a jump node,
    /// while the left edge at -20 faces nothing and is neither jump nor jumpable. A node at 16 is
    /// jumpable without being a jump, but one at 5 is not, so jumpability does not cover the whole
    /// floor.
    /// </summary>
    [Fact]
    public void TheGraphMarksPlatformEdgesAndTheJumpsBetweenThem()
    {
        UnitBuilder.Floor(0, 40);
        UnitBuilder.Floor(5, 10).transform.position = new Vector3(30, 4, 0);
        UnitBuilder.Graph();
        Engine.Step();

        // GetNearest snaps each query to the closest node, so sampled points need not sit on node
        // centres.
        PlatformerGridNode At(float x, float y) => (PlatformerGridNode)AstarPath.active.GetNearest(new Vector3(x, y, 0)).node;
        Assert.True(At(-20, 0).isEdgeLeft);
        Assert.False(At(-20, 0).isJump || At(-20, 0).isJumpable);
        Assert.False(At(0, 0).isEdgeLeft || At(0, 0).isEdgeRight);
        Assert.True(At(20, 0).isEdgeRight && At(20, 0).isJump);
        Assert.True(At(25, 5).isEdgeLeft && At(25, 5).isJump);
        Assert.True(At(16, 0).isJumpable && !At(16, 0).isJump);
        Assert.False(At(5, 0).isJumpable);
    }

    [Fact]
    public void PatrolTurnsAtTheEdgeAndChaseFollowsThePlayerUntilOutOfRange()
    {
        UnitBuilder.Floor(0, 100);
        UnitBuilder.Graph();
        var hero = UnitBuilder.Unit("Hero", new Vector3(30, 0, 0), true);
        // Floor(0, 100) spans -50 to 50 by the same pattern as the graph fact, so the enemy starts
        // 0.2 inside the right end and patrol sends it left.
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(49.8f, 0, 0));
        // A zero idle chance keeps patrol from pausing, so the velocity after 0.1 s is a steady
        // -10.
        Engine.Wire(enemy.GetComponent<EnemyPatrolData>(), "idleChance", 0f);
        var fsm = UnitBuilder.Fsm(enemy);
        // Patrol writes the direction, and the movement action in the same state reads it to move,
        // so both get the one variable.
        fsm.AddState("Patrol", new EnemyPatrol { directionVar = direction, damage = damage, damagePosition = damagePosition, onFinished = E("DONE") },
            new EnemyDirectionalMovementAction { anim = AnimationNames.run, loopAnimation = true, directionVar = direction }).AddTransition(E("DONE"), "Chase");
        fsm.AddState("Chase", new EnemyChaseGround { anim = AnimationNames.run, directionVar = direction, damage = damage, damagePosition = damagePosition, onPatrol = E("PATROL") })
            .AddTransition(E("PATROL"), "Idle");
        fsm.AddState("Idle");

        Engine.Run(0.1f);
        Assert.Equal(Direction.LEFT, (Direction)direction.Value);
        Assert.False(enemy.characterAnim.isFacingRight);
        Assert.Equal(-10, enemy.movement.Velocity.x);
        // From 49.8 at 10 per second, 2.1 s of walking would put the enemy near 28.8, which
        // matches the 28 to 31 range checked once Chase is active.
        Engine.Run(2f);
        Assert.Equal("Chase", fsm.ActiveStateName);
        Assert.InRange(enemy.movement.GetPositionX(), 28, 31);
        Engine.Run(1f);
        Assert.InRange(enemy.movement.GetPositionX(), 35, 45);
        // At -40 the hero is out of range, so within 5 s the chase raises PATROL. A zero x
        // velocity in Idle, which has no actions, shows the chase leaves the enemy stopped.
        hero.transform.position = new Vector3(-40, 0, 0);
        Engine.Run(5f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Equal(0, enemy.movement.Velocity.x);
    }

    [Fact]
    public void AShotStaggersWithAHitStopABlowLandsAndStandsUpAndAKillDies()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(3, 0, 0));
        var shot = UnitBuilder.Weapon(hero, WeaponType.GUN, 5).attack.damageInfo;
        (shot.damage, shot.staggerPushback, shot.staggerTime) = (15, 2, 0.2f);
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Idle", new EnemyIdle { anim = AnimationNames.idle, damage = damage, damagePosition = damagePosition, onHit = E("HIT") })
            .AddTransition(E("HIT"), "Hit");
        fsm.AddState("Hit", new EnemyHit { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition, onBlown = E("BLOWN"), onDead = E("DEAD") })
            .AddTransition(FsmEvent.Finished, "Idle").AddTransition(E("BLOWN"), "Blown").AddTransition(E("DEAD"), "Dead");
        fsm.AddState("Blown", new EnemyBlown { damage = damage, damagePosition = damagePosition, onFinished = E("DONE") })
            .AddTransition(E("DONE"), "Idle");
        fsm.AddState("Dead");
        Engine.Step();

        hero.attackInfoHolder.ActivateWeapon(0);
        // Frames are stepped instead of run because the hit-stop sets Time.timeScale to 0, which
        // the assert below reads.
        Steps(0.05f);
        Assert.Equal("Hit", fsm.ActiveStateName);
        Assert.Equal(85, enemy.health.health.Value);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("hit", AudioController.Played);
        Steps(0.7f);
        Assert.Equal(5, enemy.transform.position.x, 1);
        // Once pushed away, the enemy faces left, toward the shooter at x 0.
        Assert.False(enemy.characterAnim.isFacingRight);
        // EnemyHit finishes on its own, and FsmEvent.Finished takes it back to Idle.
        Assert.Equal("Idle", fsm.ActiveStateName);

        var blow = UnitBuilder.Damage(10);
        blow.blownForce = new Vector3(10, 5, 0);
        // HIT sent in Idle enters Hit, whose action raises BLOWN at once because this damage
        // carries a blownForce, so Blown is active right after the call.
        Hit(fsm, blow, 0);
        Assert.Equal("Blown", fsm.ActiveStateName);
        // While blown, the enemy cannot be grabbed.
        Assert.False(enemy.health.GetComponent<GrabbableHitBox>().isGrabbable);
        Steps(4.5f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        // x above 6 shows the force of 10 pushed it right, away from the attacker at 0. The
        // landing is recorded as the BlownGrounded camera shake.
        Assert.True(enemy.transform.position.x > 6);
        Assert.Contains("BlownGrounded", ProCamera2DShake.Shakes);

        // Damage 100 is more than the health left after the earlier hits, so the hit action raises
        // DEAD rather than finishing.
        Hit(fsm, UnitBuilder.Damage(100), 0);
        Assert.Equal("Dead", fsm.ActiveStateName);
    }

    [Fact]
    public void PooledEnemiesRunTheirOwnFsmAndADeathDropsCoinsAndGoesBackToThePool()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        var hero = UnitBuilder.Unit("Hero", new Vector3(-3, 0, 0), true);
        foreach (var coin in new[] { Pickable.Coin_Gold, Pickable.Coin_Silver })
        {
            // Both coin kinds are registered under Pickable/ plus their name, each with a
            // BoolReactiveProperty and an Animator wired into coinAnimator, so a death drop can
            // load either.
            var item = Engine.Prefab(new GameObject(coin.ToString())).AddComponent<CoinItem>();
            item.isCollected = new UniRx.BoolReactiveProperty();
            Engine.Wire(item, "coinAnimator", item.gameObject.AddComponent<Animator>());
            Resources.Add("Pickable/" + coin, item);
        }
        var prefab = Engine.Prefab(UnitBuilder.Enemy("Enemy", Vector3.zero));
        prefab.gameObject.AddComponent<PooledObject>();
        // The FSM is built on the prefab before the pool exists, so each spawned copy carries it.
        // The two copies below then show that each runs its own instance.
        var fsm = UnitBuilder.Fsm(prefab);
        fsm.AddState("Idle", new EnemyIdle { anim = AnimationNames.idle, damage = damage, damagePosition = damagePosition, onHit = E("HIT") })
            .AddTransition(E("HIT"), "Hit");
        fsm.AddState("Hit", new EnemyHitNoBlown { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition, onDead = E("DEAD") })
            .AddTransition(E("DEAD"), "Dead").AddTransition(FsmEvent.Finished, "Idle");
        fsm.AddState("Dead", new EnemyDead { damage = damage, damagePosition = damagePosition });
        int deaths = 0;
        GameplayEventsManager.SingleEvent onDead = () => deaths++;
        // OnEnemyDeadE is static, so the handler is removed before the count is checked to keep
        // other facts from adding to it.
        GameplayEventsManager.OnEnemyDeadE += onDead;
        ObjectPool.CreatePool(prefab);
        var first = prefab.Spawn(Vector3.zero);
        // The second copy stands 20 away, beyond the punch, so only the first should die.
        var second = prefab.Spawn(new Vector3(20, 0, 0));
        Engine.Step();

        hero.attackInfoHolder.ActivateAttack(UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(100)));
        Engine.Step();
        GameplayEventsManager.OnEnemyDeadE -= onDead;
        Assert.Equal(1, deaths);
        Assert.Equal("Dead", first.GetComponent<PlayMakerFSM>().ActiveStateName);
        Assert.Equal("Idle", second.GetComponent<PlayMakerFSM>().ActiveStateName);
        // After the death, the shared damage slot is back to null.
        Assert.Null(damage.Value);
        Assert.NotNull(Object.FindObjectOfType<CoinItem>());
        // Six seconds on, the death has shaken the camera under EnemyDead and the first copy is
        // inactive, which is how the pool holds it.
        Steps(6f);
        Assert.Contains("EnemyDead", ProCamera2DShake.Shakes);
        Assert.False(first.gameObject.activeSelf);

        // Spawning again returns that same instance. One step later its FSM is in Idle, not Dead,
        // so a reused enemy starts from its first state.
        Assert.Same(first, prefab.Spawn(new Vector3(5, 0, 0)));
        Engine.Step();
        Assert.Equal("Idle", first.GetComponent<PlayMakerFSM>().ActiveStateName);
    }

    [Fact]
    public void AShieldBlocksFrontalHitsHurtsFromBehindAndBreaksOnExplosions()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(3, 0, 0), shield: true);
        // Facing left, toward the hero at 0, so a Hit from x 0 facing right is frontal.
        enemy.characterAnim.SetFacing(false);
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Idle", new EnemyDirectionalMovementActionShield { anim = AnimationNames.run, directionVar = direction }).AddTransition(E("HIT"), "Hit");
        fsm.AddState("Hit", new EnemyHitShield { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition, onShieldBreak = E("BREAK") })
            .AddTransition(FsmEvent.Finished, "Idle").AddTransition(E("BREAK"), "Break");
        fsm.AddState("Break", new EnemyShieldBreak { anim = "shield_break", onFinished = E("DONE") }).AddTransition(E("DONE"), "Idle");
        Engine.Step();
        Assert.Equal("run_shield", enemy.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name);

        // A frontal hit is blocked: health stays 100, only hitShield plays, and the hit state
        // finishes back to Idle.
        Hit(fsm, UnitBuilder.Damage(10), 0);
        Steps(0.3f);
        Assert.Equal(100, enemy.health.health.Value);
        Assert.Equal(new[] { "hitShield" }, AudioController.Played);
        Assert.Equal("Idle", fsm.ActiveStateName);
        // From x 6 facing left, behind the enemy, the hit gets through: health drops from 100 to
        // 90 and the hit_shield clip plays.
        Hit(fsm, UnitBuilder.Damage(10), 6, false);
        Assert.Equal("hit_shield", enemy.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name);
        Steps(0.3f);
        Assert.Equal(90, enemy.health.health.Value);
        Assert.Equal("Idle", fsm.ActiveStateName);

        var blast = UnitBuilder.Damage(30);
        blast.damageType = DamageType.Explosion;
        // An explosion breaks the shield instead of dealing damage. Health stays 90, IsShield
        // turns false, and the speed reads 20, seen later as a velocity of -20.
        Hit(fsm, blast, 0);
        Assert.Equal("Break", fsm.ActiveStateName);
        Assert.False(enemy.GetComponent<IEnemyShield>().IsShield());
        Assert.Equal(20, enemy.movement.GetSpeed());
        Assert.Equal(90, enemy.health.health.Value);
        // After 1.3 s Break has finished into Idle, and the run clip has lost its shield suffix.
        Steps(1.3f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Equal("run", enemy.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name);
        direction.Value = Direction.LEFT;
        Engine.Step();
        Assert.Equal(-20, enemy.movement.Velocity.x);
        // Now unshielded, the frontal hit deals 10, taking health from 90 to 80. The enemy stops
        // once HIT takes it out of the moving Idle state.
        Hit(fsm, UnitBuilder.Damage(10), 0);
        Assert.Equal(80, enemy.health.health.Value);
        Assert.Equal(0, enemy.movement.Velocity.x);
    }

    [Fact]
    public void ATankWindsUpStrikesAndRecoversWhateverHitsIt()
    {
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(15));
        var enemy = UnitBuilder.Enemy("Tank", new Vector3(3, 0, 0));
        var fsm = MeleeCycle(enemy, new EnemyPreAttackTank(), new EnemyGroundAttackTank(), new EnemyPostAttackTank());
        int heroHits = 0;
        hero.health.onHitE += (dmg, position) => heroHits++;

        // Each punch has the attack on for one frame and off for the next.
        void Punch() { hero.attackInfoHolder.ActivateAttack(punch); Engine.Step(); hero.attackInfoHolder.DectivateAttack(punch); Engine.Step(); }
        Engine.Run(0.2f);
        // A punch during wind-up leaves the tank in Pre. The ordinary enemy in the later fact goes
        // to Hurt on the same kind of punch.
        Punch();
        Assert.Equal("Pre", fsm.ActiveStateName);
        Assert.Equal(Direction.LEFT, (Direction)direction.Value);
        Engine.Run(0.5f);
        // By the second punch the wind-up countdown has run out, and the tank is already striking.
        Punch();
        Assert.Equal("Attack", fsm.ActiveStateName);
        Engine.Run(1f);
        // The strike lands once on the hero and ends into Post.
        Assert.Equal(1, heroHits);
        Assert.Equal("Post", fsm.ActiveStateName);
        // A punch during recovery is ignored too, and the countdown returns the cycle to Pre.
        Punch();
        Engine.Run(0.5f);
        Assert.Equal("Pre", fsm.ActiveStateName);
    }

    /// <summary>A flying enemy as its prefab and FSM hold it: it hovers (running what else is given)
    /// until hit, is hurt, or dies, falls and goes back to its pool; MOVE leads to a Move state.</summary>
    Fsm Flyer(Unit flyer, params FsmStateAction[] hover)
    {
        // A plain Unit is given the flying behaviour, pool membership and a MeshRenderer on its
        // skeleton's object before the FSM is built.
        flyer.gameObject.AddComponent<EnemyFlyingBehaviour>();
        flyer.gameObject.AddComponent<PooledObject>();
        flyer.characterAnim.skeletonAnimation.gameObject.AddComponent<MeshRenderer>();
        var fsm = UnitBuilder.Fsm(flyer);
        // The given actions run beside a HitCheckAction that reacts only to Normal damage. Append
        // and ToArray build a new array, leaving the caller's array as passed.
        fsm.AddState("Hover", hover.Append(new HitCheckAction { hitType = new[] { DamageType.Normal }, damage = damage, damagePosition = damagePosition, onHit = E("HIT") }).ToArray())
            .AddTransition(E("MOVE"), "Move").AddTransition(E("HIT"), "Hit");
        fsm.AddState("Hit", new EnemyFlyingHit { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition, onDead = E("DEAD") })
            .AddTransition(FsmEvent.Finished, "Hover").AddTransition(E("DEAD"), "Dead");
        fsm.AddState("Dead", new EnemyFlyingDead { damage = damage, damagePosition = damagePosition });
        return fsm;
    }

    [Fact]
    public void ALauncherBlastKillsTheFlyerBehindItsTargetWhichFallsAndGoes()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        // Front stands 3 nearer the hero than Behind, at the same height; only Behind carries an
        // FSM.
        var front = UnitBuilder.Unit("Front", new Vector3(10, 2, 0), false);
        var behind = UnitBuilder.Unit("Behind", new Vector3(13, 2, 0), false);
        var fsm = Flyer(behind);
        var launcher = UnitBuilder.Weapon<ExplodingWeaponHolder, ExplodingBullet>(hero, WeaponType.LAUNCHER, 3);
        launcher.explode = UnitBuilder.Damage(100);
        int dead = 0;
        GameplayEventsManager.SingleEvent onDead = () => dead++;
        GameplayEventsManager.OnEnemyDeadE += onDead;
        Engine.Step();
        // Front's gravity is turned off so it keeps its height of 2.
        front.movement.SetGravity(0);

        hero.attackInfoHolder.ActivateWeapon(0);
        // Within 0.3 s the blast of 100 has killed Behind, even with Front in the way.
        Steps(0.3f);
        Assert.Equal("Dead", fsm.ActiveStateName);
        Steps(2f);
        GameplayEventsManager.OnEnemyDeadE -= onDead;
        // Two seconds later the dead flyer is on the ground, and OnEnemyDeadE has fired exactly
        // once.
        Assert.True(behind.movement.IsGrounded);
        Assert.Equal(1, dead);
        Steps(4f);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(behind == null);
    }

    [Fact]
    public void AFlyerDriftsWithinItsHeightsWhenThePlayerIsInSightThenFallsDead()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        var hero = UnitBuilder.Unit("Hero", new Vector3(40, 0, 0), true);
        var flyer = UnitBuilder.Unit("Flyer", new Vector3(0, 10, 0), false);
        // The check counts 1 s with no offset. With the hero 40 away for the first 2.5 s it raises
        // no MOVE, so it waits until the hero is nearer.
        var fsm = Flyer(flyer, new RandomMovementCheckAction { countdownTime = new FsmFloat { Value = 1 }, offsetTime = new FsmFloat(), onRandomMovement = E("MOVE") });
        fsm.AddState("Move", new EnemyRandomMovement { anim = "fly", moveTime = 3, directionVar = direction, damage = damage, damagePosition = damagePosition, onFinished = E("DONE") })
            .AddTransition(E("DONE"), "Hover");
        var gun = UnitBuilder.Weapon(hero, WeaponType.GUN, 5);

        Engine.Run(2.5f);
        Assert.Equal("Hover", fsm.ActiveStateName);
        // Still hovering at its starting height of 10.
        Assert.Equal(10, flyer.movement.GetPositionY(), 3);
        hero.transform.position = new Vector3(5, 0, 0);
        Engine.Run(1f);
        Assert.Equal("Move", fsm.ActiveStateName);
        // 180 frames is the 3 s moveTime at 60 frames a second, and the height must stay between
        // 4.5 and 15.5 on every frame. One more step ends the move back in Hover.
        for (int i = 0; i < 180; i++)
        {
            Engine.Step();
            Assert.InRange(flyer.movement.GetPositionY(), 4.5f, 15.5f);
        }
        Engine.Step();
        Assert.Equal("Hover", fsm.ActiveStateName);

        // From far left, so that its attacker stands out of the path of the gun shot below.
        Hit(fsm, UnitBuilder.Damage(40), -60);
        // Damage 40 plays only the flying hit sound, and 0.3 s later the flyer is back in Hover,
        // still alive.
        Assert.Equal(new[] { "hitFlying" }, AudioController.Played);
        Steps(0.3f);
        Assert.Equal("Hover", fsm.ActiveStateName);
        gun.attack.damageInfo.damage = 100;
        // The shot is raised to 100, and the hero is placed 5 to the left of and 4 below the flyer
        // before firing.
        hero.transform.position = flyer.transform.position - new Vector3(5, 4, 0);
        hero.attackInfoHolder.ActivateWeapon(0);
        Steps(0.05f);
        Assert.Equal("Dead", fsm.ActiveStateName);
        Steps(3f);
        // Dead has no exits; the flyer falls to the ground and is later destroyed.
        Assert.True(flyer.movement.IsGrounded);
        Steps(4f);
        Assert.True(flyer == null);
    }

    [Fact]
    public void ARollGoesAtItsSpeedForItsTimeTurningAtTheEdge()
    {
        UnitBuilder.Floor(0, 40);
        UnitBuilder.Graph();
        UnitBuilder.Unit("Hero", new Vector3(-60, 0, 0), true);
        var enemy = UnitBuilder.Enemy("Roller", Vector3.zero);
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Roll", new EnemyRoll { directionVar = direction, onPatrol = E("PATROL") }).AddTransition(E("PATROL"), "Patrol").AddTransition(E("HIT"), "Hurt");
        fsm.AddState("Patrol").AddTransition(E("ROLL"), "Roll");
        fsm.AddState("Hurt").AddTransition(E("PATROL"), "Patrol");

        // After 1.5 s the roll has played enemyRoll once and carried the enemy to about x 15,
        // compared to 0 decimal places.
        Engine.Run(1.5f);
        Assert.Equal(new[] { "enemyRoll" }, AudioController.Played);
        Assert.Equal(15, enemy.movement.GetPositionX(), 0);
        Engine.Run(0.5f);
        // Facing left by 2 s shows it turned at the floor's right end at 20; at 2.5 s it is near
        // -5.
        Assert.False(enemy.characterAnim.isFacingRight);
        Engine.Run(0.5f);
        Assert.Equal(-5, enemy.movement.GetPositionX(), 0);
        Assert.Equal("Roll", fsm.ActiveStateName);
        // By 3.6 s in total the roll time is over, and PATROL leads to Patrol.
        Engine.Run(1.1f);
        Assert.Equal("Patrol", fsm.ActiveStateName);

        fsm.Event(E("ROLL"));
        Engine.Run(1.5f);
        // HIT interrupts a second roll. The x read right after the event is unchanged 3 s later,
        // so leaving Roll stops the rolling.
        fsm.Event(E("HIT"));
        float x = enemy.movement.GetPositionX();
        Engine.Run(3f);
        Assert.Equal(("Hurt", x), (fsm.ActiveStateName, enemy.movement.GetPositionX()));
    }

    [Fact]
    public void UnhurtItCannotBeGrabbedThenAGrabHoldsItHitsHurtItAndAReleaseOrDeathLetsGo()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(15));
        var grabber = hero.gameObject.AddComponent<GrabberHitbox>();
        grabber.unit = hero;
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(3, 0, 0));
        var grabbable = enemy.health.GetComponent<GrabbableHitBox>();
        grabbable.grabbedPosition = new Vector3(3, 0, 0);
        var held = new FsmObject();
        var fsm = UnitBuilder.Fsm(enemy);
        // Safe has no hit handling, so the punch below leaves health at 100. Grabbing stays off
        // until READY moves the FSM to Idle, where IsGrabbable turns true.
        fsm.AddState("Safe", new DisableHealthGrabbableAction()).AddTransition(E("READY"), "Idle");
        // The check puts the grabber into held, and EnemyGrabbed reads the same variable. When no
        // grabber is left, it raises FREE.
        fsm.AddState("Idle", new GrabbableCheckAction { grabber = held, onGrabbed = E("GRAB") }).AddTransition(E("GRAB"), "Held");
        fsm.AddState("Held", new EnemyGrabbed { grabber = held, damage = damage, damagePosition = damagePosition, onHit = E("HIT"), onNoGrabber = E("FREE") })
            .AddTransition(E("HIT"), "Hurt").AddTransition(E("FREE"), "Idle");
        fsm.AddState("Hurt", new EnemyGrabbedHit { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition, onDead = E("DEAD") })
            .AddTransition(FsmEvent.Finished, "Held").AddTransition(E("DEAD"), "Dead");
        fsm.AddState("Dead");
        void Punch() { hero.attackInfoHolder.ActivateAttack(punch); Engine.Step(); hero.attackInfoHolder.DectivateAttack(punch); Engine.Step(); }
        // Calls both sides of the grab directly, then steps so the Idle check can see it.
        void Grab() { grabber.Grab(); grabbable.Grabbed(grabber, true); Engine.Step(); }

        Engine.Step();
        Punch();
        Assert.Equal(100, enemy.health.health.Value);
        Assert.False(grabbable.IsGrabbable());
        fsm.Event(E("READY"));
        Assert.True(grabbable.IsGrabbable());

        Grab();
        Assert.Equal("Held", fsm.ActiveStateName);
        // Once held, the enemy is parented to the hero's transform and faces left, toward the hero
        // at 0.
        Assert.Same(hero.transform, enemy.transform.parent);
        Assert.False(enemy.characterAnim.isFacingRight);
        Punch();
        // A punch while held goes through Hurt for 15, from 100 to 85. Within 0.5 s the hit state
        // finishes back to Held.
        Assert.Equal(85, enemy.health.health.Value);
        Steps(0.5f);
        Assert.Equal("Held", fsm.ActiveStateName);
        // Releasing both sides leads through FREE to Idle and unparents the enemy.
        grabber.Release();
        grabbable.Released();
        Engine.Step();
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Null(enemy.transform.parent);

        Grab();
        punch.damageInfo.damage = 100;
        Punch();
        // A lethal punch while held goes to Dead and also unparents the enemy.
        Assert.Equal("Dead", fsm.ActiveStateName);
        Assert.Null(enemy.transform.parent);
    }

    /// <summary>Ground to x 20 with a ledge beyond its edge, the player at 5 and an enemy at 10 that
    /// flees without idling.</summary>
    static Unit Ledge(bool shield = false)
    {
        UnitBuilder.Floor(0, 40);
        // The raised floor sits at x 26, just past the lower floor's end at 20.
        UnitBuilder.Floor(2, 10).transform.position = new Vector3(26, 1, 0);
        UnitBuilder.Graph();
        UnitBuilder.Unit("Hero", new Vector3(5, 0, 0), true);
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(10, 0, 0), shield);
        Engine.Wire(enemy.gameObject.AddComponent<EnemyEscapeData>(), "idleChance", 0f);
        return enemy;
    }

    [Fact]
    public void AFleeingEnemyRunsToTheEdgeJumpsAcrossFallsAndLands()
    {
        var enemy = Ledge();
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Watch", new EscapeCheckAction { onEscape = E("FLEE") }).AddTransition(E("FLEE"), "Flee");
        fsm.AddState("Flee", new EnemyEscapeGround { anim = AnimationNames.run, directionVar = direction, damage = damage, damagePosition = damagePosition, onJump = E("JUMP") })
            .AddTransition(E("JUMP"), "Jump");
        fsm.AddState("Jump", new EnemyJump { anim = "jump", damage = damage, damagePosition = damagePosition, onFalling = E("FALL"), onGrounded = E("LAND") })
            .AddTransition(E("FALL"), "Fall").AddTransition(E("LAND"), "Land");
        fsm.AddState("Fall", new EnemyFall { anim = "fall", damage = damage, damagePosition = damagePosition, onGrounded = E("LAND") }).AddTransition(E("LAND"), "Land");
        fsm.AddState("Land", new EnemyLand { anim = "land", damage = damage, damagePosition = damagePosition, onFinished = E("DONE") }).AddTransition(E("DONE"), "Rest");
        fsm.AddState("Rest");

        // The whole escape is recorded in order, from Watch through the jump and fall to Rest;
        // Watch comes first because the check has not fired by the end of the first frame.
        Assert.Equal(new[] { "Watch", "Flee", "Jump", "Fall", "Land", "Rest" }, Steps(5, fsm));
        // The enemy ends on the raised floor at height 2, grabbable again, having played only the
        // jump and land sounds.
        Assert.Equal(2, enemy.movement.GetPositionY(), 1);
        Assert.True(enemy.health.GetComponent<GrabbableHitBox>().isGrabbable);
        Assert.Equal(new[] { "jump", "land" }, AudioController.Played);
    }

    [Fact]
    public void AGroundEnemyWindsUpStrikesRecoversAndAHitCutsItsStrike()
    {
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(15));
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(3, 0, 0));
        var fsm = MeleeCycle(enemy, new EnemyPreAttack(), new EnemyGroundAttack(), new EnemyPostAttack());
        int heroHits = 0;
        hero.health.onHitE += (dmg, position) => heroHits++;

        // 2.6 s of frames show one full cycle and the start of a second strike, and only the first
        // strike has hit the hero so far.
        Assert.Equal(new[] { "Pre", "Attack", "Post", "Pre", "Attack" }, Steps(2.6f, fsm));
        Assert.Equal(1, heroHits);
        // A punch during the second strike moves the FSM to Hurt at once. The hero takes no
        // further hit in the next second, so the cut strike never lands.
        hero.attackInfoHolder.ActivateAttack(punch);
        Engine.Step();
        Assert.Equal("Hurt", fsm.ActiveStateName);
        Engine.Run(1f);
        Assert.Equal(1, heroHits);
    }

    [Fact]
    public void GroundShotsHitThePlayerAndNeitherShotForwardsHitsOnceLeft()
    {
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Enemy("Gunner", new Vector3(20, 0, 0), shield: true);
        enemy.characterAnim.SetFacing(false);
        // A gun with 3 rounds: each shoot state fires once, leaving 1.
        var gun = UnitBuilder.Weapon(enemy, WeaponType.GUN, 3);
        int heroHits = 0;
        hero.health.onHitE += (dmg, position) => heroHits++;
        Engine.Step();
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Shoot", new EnemyGroundShoot { anim = "shoot", damage = damage, damagePosition = damagePosition, onFinished = E("DONE"), onHit = E("HIT") })
            .AddTransition(E("DONE"), "ShieldShoot");
        fsm.AddState("ShieldShoot", new EnemyGroundShootShield { anim = "shoot", damage = damage, damagePosition = damagePosition, onFinished = E("DONE"), onHit = E("HIT") })
            .AddTransition(E("DONE"), "Rest");
        fsm.AddState("Rest").AddTransition(E("HIT"), "Hurt");
        fsm.AddState("Hurt");

        Assert.Equal(new[] { "Shoot", "ShieldShoot", "Rest" }, Steps(2.2f, fsm));
        // Shielded, so the ShieldShoot state's clip carries the shield suffix.
        Assert.Equal("shoot_shield", enemy.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name);
        Assert.Equal(2, heroHits);
        Assert.Equal(1, gun.ammo);
        hero.transform.position = new Vector3(17, 0, 0);
        // Rest has no actions, so the punch leaves the damage slot empty and the HIT transition to
        // Hurt never fires. Neither shoot action forwards hits once its state has ended.
        hero.attackInfoHolder.ActivateAttack(UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(15)));
        Engine.Step();
        Assert.Null(damage.Value);
        Assert.Equal("Rest", fsm.ActiveStateName);
    }

    [Fact]
    public void AWallAheadReroutesAndTheRollChanceRolls()
    {
        UnitBuilder.Floor(0);
        var enemy = UnitBuilder.Enemy("Enemy", Vector3.zero);
        // A probe 4 above the hitbox container carries the reroute hitbox, looking 5 ahead against
        // environment layers.
        var probe = UnitBuilder.Child(enemy.hitboxContainer.gameObject, "Reroute", new Vector3(0, 4, 0));
        var reroute = probe.AddComponent<RerouteHitbox>();
        reroute.flippable = probe.AddComponent<FlippableTransform>();
        reroute.layerMask = UnitBuilder.EnvironmentMask;
        reroute.detectionDistance = 5;
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Walk", new RerouteCheckAction { onReroute = E("TURN") }).AddTransition(E("TURN"), "Turn");
        fsm.AddState("Turn", new RollCheckAction { rollCountdown = new FsmFloat { Value = 5 }, rollChance = new FsmFloat { Value = 1 }, onRoll = E("ROLL") })
            .AddTransition(E("ROLL"), "Roll");
        fsm.AddState("Roll");

        Assert.Equal(new[] { "Walk" }, Steps(1, fsm));
        // The wall at x 4 is within the probe's distance of 5.
        UnitBuilder.Wall(new Vector3(4, 4, 0), new Vector3(2, 8, 2));
        Steps(3);
        Assert.Equal("Turn", fsm.ActiveStateName);
        // With a roll chance of 1, the roll fires within the next five seconds of the 5 s
        // countdown.
        Assert.Equal(new[] { "Turn", "Roll" }, Steps(5, fsm));
    }

    [Fact]
    public void AHitWithoutKnockBackNeverBlowsAndAnAirHitBlowsUnlessShielded()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(3, 0, 0), shield: true);
        var fsm = UnitBuilder.Fsm(enemy);
        // Idle has no actions, so HIT and AIR here come only from Hit.
        fsm.AddState("Idle").AddTransition(E("HIT"), "Hit").AddTransition(E("AIR"), "Air");
        fsm.AddState("Hit", new EnemyHitNoBlown { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition }).AddTransition(FsmEvent.Finished, "Idle");
        fsm.AddState("Air", new EnemyHitAir { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition, onBlown = E("BLOWN") })
            .AddTransition(FsmEvent.Finished, "Idle").AddTransition(E("BLOWN"), "Blown");
        fsm.AddState("Blown");
        Engine.Step();

        var blow = UnitBuilder.Damage(10);
        blow.blownForce = new Vector3(10, 5, 0);
        // EnemyHitNoBlown ignores the blownForce: the enemy stays at x 3 and returns to Idle.
        Hit(fsm, blow, 0);
        Steps(0.3f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Equal(3, enemy.transform.position.x, 1);
        // An air hit on a shielded enemy does not blow it.
        Hit(fsm, UnitBuilder.Damage(10), 0, e: "AIR");
        Steps(0.3f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        enemy.GetComponent<IEnemyShield>().SetShield(false);
        // With the shield off, the air hit blows it at once. Health reads 70, which is 100 less
        // three hits of 10.
        Hit(fsm, UnitBuilder.Damage(10), 0, e: "AIR");
        Assert.Equal("Blown", fsm.ActiveStateName);
        Assert.Equal(70, enemy.health.health.Value);
    }

    [Fact]
    public void IdleHidesItsSkeletonFarOffThenSightsThePlayerAndTheHitFilterHurtsForwardsOrKillsAndAPitKills()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        var hero = UnitBuilder.Unit("Hero", new Vector3(200, 0, 0), true);
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(15));
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(3, 0, 0));
        var skeleton = enemy.characterAnim.skeletonAnimation.gameObject;
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Idle", new EnemyIdle { anim = AnimationNames.idle, damage = damage, damagePosition = damagePosition },
            new PatrolCheckAction { countdownTime = new FsmFloat { Value = 1 }, offsetTime = new FsmFloat(), onPatrol = E("SEE") }).AddTransition(E("SEE"), "Guard");
        // Explosion is listed as hitType and Normal as processedType, and the punches below show
        // how each is handled in Guard.
        fsm.AddState("Guard", new HitCheckAction { hitType = new[] { DamageType.Explosion }, processedType = new[] { DamageType.Normal },
            damage = damage, damagePosition = damagePosition, onHit = E("HIT"), onDead = E("DEAD") }).AddTransition(E("HIT"), "Hurt").AddTransition(E("DEAD"), "Dead");
        fsm.AddState("Hurt", new EnemyHitNoBlownAir { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition }).AddTransition(FsmEvent.Finished, "Guard");
        fsm.AddState("Dead");
        void Punch(DamageType type, int dmg)
        {
            (punch.damageInfo.damageType, punch.damageInfo.damage) = (type, dmg);
            hero.attackInfoHolder.ActivateAttack(punch);
            Engine.Step();
            hero.attackInfoHolder.DectivateAttack(punch);
        }

        Engine.Run(2f);
        // With the hero 200 away, Idle has turned the skeleton's GameObject off.
        Assert.Equal(("Idle", false), (fsm.ActiveStateName, skeleton.activeSelf));
        hero.transform.position = Vector3.zero;
        Engine.Step();
        // One step after the hero comes near, the skeleton is shown again.
        Assert.True(skeleton.activeSelf);
        Engine.Run(1f);
        Assert.Equal("Guard", fsm.ActiveStateName);
        Punch(DamageType.Normal, 15);
        // A Normal 15 is handled inside Guard: health drops from 100 to 85, a hit-stop sets
        // timeScale to 0, the hit sound plays, and the damage stays in the shared slot.
        Assert.Equal(("Guard", 85, 0f, "hit"), (fsm.ActiveStateName, enemy.health.health.Value, Time.timeScale, string.Join(" ", AudioController.Played)));
        Assert.Same(punch.damageInfo, damage.Value);
        Steps(0.3f);
        Punch(DamageType.Explosion, 10);
        // An Explosion of 10 takes health from 85 to 75, and Guard is active again after its step.
        Assert.Equal(("Guard", 75), (fsm.ActiveStateName, enemy.health.health.Value));
        Steps(0.3f);
        Punch(DamageType.Normal, 100);
        // A Normal 100 raises DEAD.
        Assert.Equal("Dead", fsm.ActiveStateName);

        var faller = UnitBuilder.Enemy("Faller", new Vector3(40, 0, 0));
        var fall = UnitBuilder.State(faller, new InstantDeadAction { onDead = E("DEAD") }, "DEAD");
        Engine.Step();
        // A box tagged InstantKill placed on the second enemy makes its InstantDeadAction move the
        // FSM to DEAD within one step.
        UnitBuilder.Box(new GameObject("Pit"), new Vector3(4, 4, 4), TagNames.InstantKill).transform.position = new Vector3(40, 0, 0);
        Engine.Step();
        Assert.Equal("DEAD", fall.ActiveStateName);
    }

    [Fact]
    public void FootstepsFallAtTheirClipTimesAndADelayedSoundPlaysLateUnlessKilledOnExit()
    {
        var enemy = UnitBuilder.Enemy("Enemy", Vector3.zero);
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Walk", new EnemyDirectionalMovementAction { anim = AnimationNames.run, loopAnimation = true, directionVar = direction },
            new WalkSound { stepSound = "step", first = 0.1f, second = 0.5f, isHideFirst = true, delay = 0.2f },
            new PlaySoundAction { audioName = "growl", audioDelay = 2 },
            new PlaySoundAction { audioName = "roar", audioDelay = 2, isKillOnExit = true }).AddTransition(E("STOP"), "Rest");
        fsm.AddState("Rest");

        // 1.7 s of walking yields three footsteps and neither delayed sound, both being 2 s away.
        Engine.Run(1.7f);
        Assert.Equal(new[] { "step", "step", "step" }, AudioController.Played);
        // STOP leaves the state at 1.7 s. By 2.7 s, growl has played late even though its state
        // was left, while roar, marked isKillOnExit, never plays and no step follows.
        fsm.Event(E("STOP"));
        Engine.Run(1f);
        Assert.Equal(new[] { "step", "step", "step", "growl" }, AudioController.Played);
    }

    [Fact]
    public void AShieldedEnemyFacesThePlayerOnlyOnEntryAndWindsUpStrikesAndRecoversWithItsShieldClips()
    {
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(3, 0, 0), shield: true);
        var fsm = MeleeCycle(enemy, new EnemyPreAttackShield(), new EnemyGroundAttackShield(), new EnemyPostAttackShield());
        (string, string, bool) Seen() => (fsm.ActiveStateName, enemy.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name, enemy.characterAnim.isFacingRight);

        Engine.Step();
        // After one step, the wind-up faces left toward the hero at 0 and shows idle_shield.
        Assert.Equal(("Pre", "idle_shield", false), Seen());
        // The hero moves behind the enemy to x 6, yet the strike and recovery keep facing left, so
        // facing is set only on entering Pre.
        hero.transform.position = new Vector3(6, 0, 0);
        Engine.Run(0.6f);
        Assert.Equal(("Attack", "claw_shield", false), Seen());
        Engine.Run(1f);
        Assert.Equal(("Post", "idle_shield", false), Seen());
    }

    [Fact]
    public void AShieldedFleeingEnemyTurnsBackAtTheEdgeInsteadOfJumping()
    {
        var enemy = Ledge(shield: true);
        Engine.Step();
        // UnitBuilder.State runs the single action in a state named Action, with JUMP as its way
        // out.
        var fsm = UnitBuilder.State(enemy, new EnemyEscapeGroundShield { anim = AnimationNames.run, directionVar = direction, damage = damage, damagePosition = damagePosition, onJump = E("JUMP") }, "JUMP");

        Engine.Run(1.9f);
        // After 1.9 s no JUMP was raised. The enemy is between 0 and 20 on the lower floor, facing
        // left, so it turned back at the edge instead of jumping.
        Assert.Equal(("Action", "run_shield"), (fsm.ActiveStateName, enemy.characterAnim.skeletonAnimation.state.GetCurrent(0).Animation.Name));
        Assert.InRange(enemy.movement.GetPositionX(), 0, 20);
        Assert.False(enemy.characterAnim.isFacingRight);
    }
}
