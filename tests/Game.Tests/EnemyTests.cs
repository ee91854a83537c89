using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using HutongGames.PlayMaker;
using Solvorio.Gameplay;
using UnityEngine;
using Xunit;

public class EnemyTests : World
{
    static FsmEvent E(string name) => new FsmEvent(name);

    readonly FsmObject damage = new FsmObject();
    readonly FsmVector3 damagePosition = new FsmVector3();
    readonly FsmEnum direction = new FsmEnum { Value = Direction.NONE };

    /// <summary>Frames of 1/60 s of real time (a hit-stop stops Engine.Run).</summary>
    static void Steps(float seconds) { for (int i = 0; i < seconds * 60; i++) Engine.Step(); }

    /// <summary>The hit that the FSM's hit-forward would store, then its event.</summary>
    void Hit(Fsm fsm, DamageInfo dmg, float fromX, bool attackerFacingRight = true)
    {
        dmg.character = UnitBuilder.Unit("Attacker", new Vector3(fromX, 0, 0), false).characterAnim;
        dmg.character.isFacingRight = attackerFacingRight;
        damage.Value = dmg;
        damagePosition.Value = new Vector3(fromX, 4, 0);
        fsm.Event(E("HIT"));
    }

    [Fact]
    public void ChecksChaseThenAttackWhenThePlayerComesNearAndTheCountdownHandsBack()
    {
        UnitBuilder.Floor(0);
        var hero = UnitBuilder.Unit("Hero", new Vector3(40, 0, 0), true);
        var enemy = UnitBuilder.Enemy("Enemy", Vector3.zero);
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Watch", new ChaseCheckAction { onChase = E("CHASE") }).AddTransition(E("CHASE"), "Chase");
        fsm.AddState("Chase", new GroundAttackCheckAction { onGroundAttack = E("ATTACK") }).AddTransition(E("ATTACK"), "Attack");
        fsm.AddState("Attack", new CountdownAction { countdownTime = new FsmFloat { Value = 1 }, onFinished = E("DONE") })
            .AddTransition(E("DONE"), "Watch");

        Engine.Run(1f);
        Assert.Equal("Watch", fsm.ActiveStateName);
        hero.transform.position = new Vector3(20, 0, 0);
        Engine.Run(0.6f);
        Assert.Equal("Chase", fsm.ActiveStateName);
        hero.transform.position = new Vector3(4, 0, 0);
        Engine.Run(0.6f);
        Assert.Equal("Attack", fsm.ActiveStateName);
        hero.transform.position = new Vector3(60, 0, 0);
        Engine.Run(1.5f);
        Assert.Equal("Watch", fsm.ActiveStateName);
    }

    [Fact]
    public void TheGraphMarksPlatformEdgesAndTheJumpsBetweenThem()
    {
        UnitBuilder.Floor(0, 40);
        UnitBuilder.Floor(5, 10).transform.position = new Vector3(30, 4, 0);
        UnitBuilder.Graph();
        Engine.Step();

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
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(49.8f, 0, 0));
        Engine.Wire(enemy.GetComponent<EnemyPatrolData>(), "idleChance", 0f);
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Patrol", new EnemyPatrol { directionVar = direction, damage = damage, damagePosition = damagePosition, onFinished = E("DONE") })
            .AddTransition(E("DONE"), "Chase");
        fsm.AddState("Chase", new EnemyChaseGround { anim = AnimationNames.run, directionVar = direction, damage = damage, damagePosition = damagePosition, onPatrol = E("PATROL") })
            .AddTransition(E("PATROL"), "Idle");
        fsm.AddState("Idle");

        Engine.Run(0.1f);
        Assert.Equal(Direction.LEFT, (Direction)direction.Value);
        Assert.False(enemy.characterAnim.isFacingRight);
        Assert.Equal(0, enemy.movement.Velocity.x);
        Engine.Run(2f);
        Assert.Equal("Chase", fsm.ActiveStateName);
        Engine.Run(1f);
        Assert.InRange(enemy.movement.GetPositionX(), 35, 45);
        hero.transform.position = new Vector3(-40, 0, 0);
        Engine.Run(5f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Equal(0, enemy.movement.Velocity.x);
    }

    [Fact]
    public void AHitStaggersWithAHitStopABlowLandsAndStandsUpAndAKillDies()
    {
        UnitBuilder.Floor(0);
        new GameObject("TimeManager").AddComponent<TimeManager>();
        var hero = UnitBuilder.Unit("Hero", Vector3.zero, true);
        var enemy = UnitBuilder.Enemy("Enemy", new Vector3(3, 0, 0));
        var punch = UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(15));
        punch.damageInfo.staggerPushback = 2;
        punch.damageInfo.staggerTime = 0.2f;
        var fsm = UnitBuilder.Fsm(enemy);
        fsm.AddState("Idle", new EnemyIdle { anim = AnimationNames.idle, damage = damage, damagePosition = damagePosition, onHit = E("HIT") })
            .AddTransition(E("HIT"), "Hit");
        fsm.AddState("Hit", new EnemyHit { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition, onBlown = E("BLOWN"), onDead = E("DEAD") })
            .AddTransition(FsmEvent.Finished, "Idle").AddTransition(E("BLOWN"), "Blown").AddTransition(E("DEAD"), "Dead");
        fsm.AddState("Blown", new EnemyBlown { damage = damage, damagePosition = damagePosition, onFinished = E("DONE") })
            .AddTransition(E("DONE"), "Idle");
        fsm.AddState("Dead");
        Engine.Step();

        hero.attackInfoHolder.ActivateAttack(punch);
        Engine.Step();
        hero.attackInfoHolder.DectivateAttack(punch);
        Assert.Equal("Hit", fsm.ActiveStateName);
        Assert.Equal(85, enemy.health.health.Value);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("hit", AudioController.Played);
        Steps(0.7f);
        Assert.Equal(5, enemy.transform.position.x, 1);
        Assert.False(enemy.characterAnim.isFacingRight);
        Assert.Equal("Idle", fsm.ActiveStateName);

        var blow = UnitBuilder.Damage(10);
        blow.blownForce = new Vector3(10, 5, 0);
        Hit(fsm, blow, 0);
        Assert.Equal("Blown", fsm.ActiveStateName);
        Assert.False(enemy.health.GetComponent<GrabbableHitBox>().isGrabbable);
        Steps(4.5f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.True(enemy.transform.position.x > 6);
        Assert.Contains("BlownGrounded", ProCamera2DShake.Shakes);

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
            var item = Engine.Prefab(new GameObject(coin.ToString())).AddComponent<CoinItem>();
            item.isCollected = new UniRx.BoolReactiveProperty();
            Engine.Wire(item, "coinAnimator", item.gameObject.AddComponent<Animator>());
            Resources.Add("Pickable/" + coin, item);
        }
        var prefab = Engine.Prefab(UnitBuilder.Enemy("Enemy", Vector3.zero));
        prefab.gameObject.AddComponent<PooledObject>();
        var fsm = UnitBuilder.Fsm(prefab);
        fsm.AddState("Idle", new EnemyIdle { anim = AnimationNames.idle, damage = damage, damagePosition = damagePosition, onHit = E("HIT") })
            .AddTransition(E("HIT"), "Hit");
        fsm.AddState("Hit", new EnemyHitNoBlown { anim = AnimationNames.hit, damage = damage, damagePosition = damagePosition, onDead = E("DEAD") })
            .AddTransition(E("DEAD"), "Dead").AddTransition(FsmEvent.Finished, "Idle");
        fsm.AddState("Dead", new EnemyDead { damage = damage, damagePosition = damagePosition });
        int deaths = 0;
        GameplayEventsManager.SingleEvent onDead = () => deaths++;
        GameplayEventsManager.OnEnemyDeadE += onDead;
        ObjectPool.CreatePool(prefab);
        var first = prefab.Spawn(Vector3.zero);
        var second = prefab.Spawn(new Vector3(20, 0, 0));
        Engine.Step();

        hero.attackInfoHolder.ActivateAttack(UnitBuilder.Attack(hero, "punch", UnitBuilder.Damage(100)));
        Engine.Step();
        GameplayEventsManager.OnEnemyDeadE -= onDead;
        Assert.Equal(1, deaths);
        Assert.Equal("Dead", first.GetComponent<PlayMakerFSM>().ActiveStateName);
        Assert.Equal("Idle", second.GetComponent<PlayMakerFSM>().ActiveStateName);
        Assert.Null(damage.Value);
        Assert.NotNull(Object.FindObjectOfType<CoinItem>());
        Steps(6f);
        Assert.Contains("EnemyDead", ProCamera2DShake.Shakes);
        Assert.False(first.gameObject.activeSelf);

        Assert.Same(first, prefab.Spawn(new Vector3(5, 0, 0)));
        Engine.Step();
        Assert.Equal("Idle", first.GetComponent<PlayMakerFSM>().ActiveStateName);
    }
}
