using System.Collections.Generic;
using Solvorio.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ChaseTests : World
{
    /// <summary>The player's fire touching the rider's health box for one frame.</summary>
    static void Shoot(MotorEnemy rider, int damage)
    {
        var shot = new GameObject("Shot") { tag = TagNames.PlayerAttack };
        shot.transform.position = rider.transform.position + Vector3.up;
        shot.AddComponent<BoxCollider>().isTrigger = true;
        shot.AddComponent<AttackInfo>().damageInfo = UnitBuilder.Damage(damage);
        Engine.Step();
        Object.Destroy(shot);
    }

    /// <summary>On the test's rider prefab: the riders on screen, as the player sees them.</summary>
    class OnScreen : MonoBehaviour
    {
        public static readonly List<MotorEnemy> Riders = new List<MotorEnemy>();
        void OnEnable() => Riders.Add(GetComponent<MotorEnemy>());
        void OnDisable() => Riders.Remove(GetComponent<MotorEnemy>());
    }

    static MotorEnemyController Spawner(int maxEnemy = 5, float spawnTime = 10)
    {
        var spawner = new GameObject("Spawner").AddComponent<MotorEnemyController>();
        var prefab = Engine.Prefab(UnitBuilder.Bike<MotorEnemy>("Rider", Vector3.zero, false));
        prefab.gameObject.AddComponent<OnScreen>();
        Engine.Wire(spawner, "prefabEnemy", prefab);
        Engine.Wire(spawner, "maxEnemy", maxEnemy);
        Engine.Wire(spawner, "enemySpawnTime", spawnTime);
        return spawner;
    }

    [Fact]
    public void TheChaseGoesFromTheMenuThroughPauseToGameOverAndReplay()
    {
        var (game, menu, pause, gameOver) = UnitBuilder.Chase();
        SceneManager.buildScenes.AddRange(new[] { "Menu", "Chase" });
        Engine.Step();
        Assert.Equal(ChaseGameState.None, ChaseEvent.CurrentState());

        game.Play();
        Assert.False(menu.activeSelf);
        Assert.Equal(ChaseGameState.Play, ChaseEvent.CurrentState());
        game.TogglePause();
        Assert.True(pause.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(ChaseGameState.Pause, ChaseEvent.CurrentState());
        game.TogglePause();
        Assert.False(pause.activeSelf);
        Assert.Equal(1, Time.timeScale);

        ChaseEvent.GameOver();
        Assert.True(gameOver.activeSelf);
        game.TogglePause();
        Assert.False(pause.activeSelf);
        Assert.Equal(ChaseGameState.GameOver, ChaseEvent.CurrentState());
        game.Replay();
        Assert.Equal("Chase", SceneManager.GetActiveScene().name);
        Assert.Equal(ChaseGameState.None, ChaseEvent.CurrentState());
    }

    [Fact]
    public void LeavingFromThePausePanelStartsTheNextSceneInTime()
    {
        SceneManager.buildScenes.AddRange(new[] { "Menu", "Chase" });
        foreach (var leave in new System.Action<ChaseGameController>[] { g => g.Replay(), g => g.GoToMain() })
        {
            var game = UnitBuilder.Chase().game;
            Engine.Step();
            game.Play();
            game.TogglePause();
            leave(game);
            Assert.Equal(1, Time.timeScale);
        }
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ABikeKeepsItsDepthInStepWithItsHeightAndOnlyMoveIsHeldInTheArea()
    {
        UnitBuilder.Chase();
        var bike = new GameObject("Bike").AddComponent<MotorController>();
        bike.transform.position = new Vector3(0, -1, 7);
        Engine.Step();
        Assert.True(bike.transform.position == new Vector3(0, -1, 4));

        for (int i = 0; i < 60; i++)
        {
            bike.Move(Vector2.up, 4);
            bike.Move(Vector2.left, 40);
            Engine.Step();
        }
        Assert.True(bike.transform.position == new Vector3(-20, 0, 5));

        for (int i = 0; i < 60; i++)
        {
            bike.MoveToTarget(new Vector2(20, -3), 60);
            Engine.Step();
        }
        Assert.True(bike.transform.position == new Vector3(20, -3, 2));
    }

    [Fact]
    public void RidersComeInFromTheRightShootAndGoBackToThePoolWhenKilled()
    {
        var game = UnitBuilder.Chase().game;
        Spawner(maxEnemy: 1);
        Engine.Step();
        game.Play();
        Engine.Run(0.9f);
        Assert.Empty(OnScreen.Riders);
        while (OnScreen.Riders.Count == 0) Engine.Step();
        var rider = OnScreen.Riders[0];
        var pos = rider.transform.position;
        Assert.Equal(5 * 16 / 9f, pos.x, 3);
        Assert.InRange(pos.y, -4, 0);
        Assert.Equal(pos.y + 5, pos.z, 3);

        var skeleton = rider.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        for (int i = 0; i < 300 && Object.FindObjectOfType<Bullet>() == null; i++) Engine.Step();
        var bullet = Object.FindObjectOfType<Bullet>();
        Assert.Equal(TagNames.EnemyAttack, bullet.tag);
        Assert.InRange(rider.transform.position.x, 0, 10);
        Assert.Equal("shoot", skeleton.state.GetCurrent(0).Animation.Name);
        Engine.Run(1.1f);
        Assert.True(bullet.transform.position.x < rider.transform.position.x - 50);
        Assert.Equal("idle", skeleton.state.GetCurrent(0).Animation.Name);

        var bar = rider.GetComponentInChildren<UnityEngine.UI.Slider>();
        Shoot(rider, 60);
        Assert.Equal(Color.red, skeleton.skeleton.Color);
        Assert.Equal(0.4f, bar.value, 3);
        Engine.Run(2.1f);
        Assert.Equal(Color.white, skeleton.skeleton.Color);
        Shoot(rider, 60);
        Assert.False(rider.gameObject.activeSelf);
    }

    [Fact]
    public void TheCapGrowsWithEachKillAndAPooledRiderComesBackWhole()
    {
        var game = UnitBuilder.Chase().game;
        Spawner(maxEnemy: 1, spawnTime: 1);
        Engine.Step();
        game.Play();
        Engine.Run(3f);
        var rider = Assert.Single(OnScreen.Riders);

        Shoot(rider, 50);
        Shoot(rider, 50);
        while (!rider.gameObject.activeSelf) Engine.Step();
        Assert.Equal(1, rider.GetComponentInChildren<UnityEngine.UI.Slider>().value);
        Assert.Equal(Color.white, rider.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().skeleton.Color);
        Shoot(rider, 100);
        Engine.Run(5f);
        Assert.Equal(3, OnScreen.Riders.Count);
    }

    [Fact]
    public void OutsidePlayNoRiderSpawnsOrMoves()
    {
        var game = UnitBuilder.Chase().game;
        Spawner(spawnTime: 0.2f);
        Engine.Run(2f);
        Assert.Empty(OnScreen.Riders);

        game.Play();
        while (OnScreen.Riders.Count == 0) Engine.Step();
        Engine.Run(0.05f);
        var rider = OnScreen.Riders[0];
        int count = OnScreen.Riders.Count;
        var pos = rider.transform.position;
        ChaseEvent.GameOver();
        Engine.Run(1f);
        Assert.True(rider.transform.position == pos);
        Assert.Equal(count, OnScreen.Riders.Count);
    }
}
