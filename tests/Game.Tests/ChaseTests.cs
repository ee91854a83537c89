/*
 * Covers the bike chase mode. The game controller moves between None, Play, Pause and GameOver;
 * the player's bike follows a virtual stick and fires while shoot is held; and enemy riders spawn
 * from a pooled prefab, shoot, mark the player and go back to the pool when killed. Shoot fakes a
 * hit by placing a tagged trigger carrying an AttackInfo over a bike for one frame. OnScreen keeps
 * a static list of the enabled riders, which the spawn cases read to count riders on screen.
 */
using System.Collections.Generic;
using Solvorio.Controller;
using Solvorio.Gameplay;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ChaseTests : World
{
    /// <summary>Fire of the given side touching a bike's health box for one frame.</summary>
    static void Shoot(Component bike, int damage, string tag = TagNames.PlayerAttack)
    {
        // The tag picks the side that takes damage: PlayerAttack hurts riders and EnemyAttack
        // hurts the player.
        var shot = new GameObject("Shot") { tag = tag };
        shot.transform.position = bike.transform.position + Vector3.up;
        shot.AddComponent<BoxCollider>().isTrigger = true;
        shot.AddComponent<AttackInfo>().damageInfo = UnitBuilder.Damage(damage);
        Engine.Step();
        Object.Destroy(shot);
    }

    /// <summary>On the test's rider prefab: the riders on screen, as the player sees them.</summary>
    class OnScreen : MonoBehaviour
    {
        public static readonly List<MotorEnemy> Riders = new List<MotorEnemy>();
        /// <summary>
        /// The list follows enable and disable, so a killed rider drops out when pooled and comes
        /// back in when reused.
        /// </summary>
        void OnEnable() => Riders.Add(GetComponent<MotorEnemy>());
        void OnDisable() => Riders.Remove(GetComponent<MotorEnemy>());
    }

    /// <summary>
    /// Builds a controller with one pooled rider prefab. Riders spawn every spawnTime seconds,
    /// maxEnemy is the starting cap, and attack sets how the prefab fights.
    /// </summary>
    static MotorEnemyController Spawner(int maxEnemy = 5, float spawnTime = 10, EnemyAttackType attack = EnemyAttackType.Projectile)
    {
        var spawner = new GameObject("Spawner").AddComponent<MotorEnemyController>();
        var prefab = Engine.Prefab(UnitBuilder.Bike<MotorEnemy>("Rider", Vector3.zero, false));
        prefab.gameObject.AddComponent<OnScreen>();
        Engine.Wire(prefab, "attackType", attack);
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
        // Pausing shows the panel and sets timeScale to 0; toggling again hides it and restores 1.
        game.TogglePause();
        Assert.True(pause.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(ChaseGameState.Pause, ChaseEvent.CurrentState());
        game.TogglePause();
        Assert.False(pause.activeSelf);
        Assert.Equal(1, Time.timeScale);

        ChaseEvent.GameOver();
        Assert.True(gameOver.activeSelf);
        // After game over, toggling pause neither shows the panel nor changes the state.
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
        // Leaving while paused must put timeScale back to 1 for both exits. GoToMain runs last, so
        // Menu ends up as the active scene.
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
    public void ThePlayerRidesByTheStickFiresWhileShootIsHeldAndLosesAtZeroHealth()
    {
        var (game, _, _, gameOver) = UnitBuilder.Chase();
        var stick = UnitBuilder.Stick();
        var shoot = UnitBuilder.Controls().buttons[InputActions.SHOOT];
        var hero = UnitBuilder.Bike<MotorPlayerController>("Hero", new Vector3(-10, -2, 0), true);
        Engine.Step();
        game.Play();

        // A 40 px drag right carries the bike from x -10 to 0 in one second. Depth follows height
        // as z = y + 5, so y -2 gives z 3. A drag up for 0.2 s lifts it to y -1 and z 4.
        stick.OnPointerDown(new PointerEventData { position = new Vector2(100, 100) });
        stick.OnDrag(new PointerEventData { position = new Vector2(140, 100) });
        Engine.Run(1f);
        Assert.True(hero.transform.position == new Vector3(0, -2, 3));
        stick.OnDrag(new PointerEventData { position = new Vector2(100, 140) });
        Engine.Run(0.2f);
        Assert.True(hero.transform.position == new Vector3(0, -1, 4));
        stick.OnPointerUp(null);
        // No bullet exists until shoot is pressed; one step with it held spawns a bullet tagged
        // PlayerAttack.
        Assert.Null(Object.FindObjectOfType<Bullet>());
        shoot.OnPointerDown(null);
        Engine.Step();
        Assert.Equal(TagNames.PlayerAttack, Object.FindObjectOfType<Bullet>().tag);
        shoot.OnPointerUp(null);

        var skeleton = hero.GetComponentInChildren<SkeletonAnimation>().skeleton;
        // 60 damage from full health leaves 40%, so the bar reads 0.4 and the skeleton turns red.
        // A second 60 reaches zero and ends the game.
        Shoot(hero, 60, TagNames.EnemyAttack);
        Assert.Equal(Color.red, skeleton.Color);
        Assert.Equal(0.4f, hero.GetComponentInChildren<Slider>().value, 3);
        Assert.False(gameOver.activeSelf);
        Shoot(hero, 60, TagNames.EnemyAttack);
        Assert.True(gameOver.activeSelf);
        Assert.Equal(ChaseGameState.GameOver, ChaseEvent.CurrentState());
    }

    /// <summary>A spawner of marking riders, the marker (slow, landing 0.5-1.5 above the player, within
    /// 1 across) and the player at x -10; steps until the first marker is on screen.</summary>
    static (MotorPlayerController hero, ChaseEnemyAttack mark) Marked()
    {
        var game = UnitBuilder.Chase().game;
        var hero = UnitBuilder.Bike<MotorPlayerController>("Hero", new Vector3(-10, -2, 0), true);
        var mark = Engine.Prefab(new GameObject("Mark")).AddComponent<ChaseEnemyAttack>();
        Engine.Wire(mark, "_speed", 1f);
        Engine.Wire(mark, "area", new Vector2(1, 0.5f));
        Engine.Wire(mark, "padding", new Vector2(0, 1));
        var attack = mark.gameObject.AddComponent<AttackInfo>();
        attack.damageInfo = UnitBuilder.Damage(30);
        Engine.Wire(mark, "attack", attack);
        var spawner = Spawner(maxEnemy: 1, attack: EnemyAttackType.Target);
        Engine.Wire(spawner, "prefabAttack", mark);
        Engine.Wire(spawner, "player", hero.transform);
        Engine.Step();
        game.Play();
        while (Object.FindObjectOfType<ChaseEnemyAttack>() == null) Engine.Step();
        return (hero, Object.FindObjectOfType<ChaseEnemyAttack>());
    }

    [Fact]
    public void ARiderMarksThePlayerAndTheMarkHurtsThemAfterFiveSeconds()
    {
        var (hero, mark) = Marked();
        // The pool holds the marker under an object away from the origin.
        mark.transform.SetParent(new GameObject("Pool") { transform = { position = new Vector3(3, 4, 0) } }.transform);
        // The marker keeps its world x within 1 of the hero's -10 and a z of -5, whatever the
        // parent's offset.
        Assert.InRange(mark.transform.position.x, -11, -9);
        Assert.Equal(-5, mark.transform.position.z);
        var bar = hero.GetComponentInChildren<Slider>();
        // Nothing lands before 5 s. Within the next twelve frames the marker is disabled and its
        // 30 damage takes the bar from 1 to 0.7.
        Engine.Run(4.9f);
        Assert.Equal(1, bar.value);
        for (int i = 0; i < 12 && mark.gameObject.activeSelf; i++) Engine.Step();
        Assert.False(mark.gameObject.activeSelf);
        Assert.Equal(0.7f, bar.value, 3);
    }

    [Fact]
    public void AMarkThePlayerRodeAwayFromHurtsNobody()
    {
        var (hero, mark) = Marked();
        var stick = UnitBuilder.Stick();
        Engine.Step();
        stick.OnPointerDown(new PointerEventData { position = new Vector2(100, 100) });
        // Riding right for 1.5 s carries the hero well past the marker's 1-unit reach before it
        // lands, so the bar stays full.
        stick.OnDrag(new PointerEventData { position = new Vector2(140, 100) });
        Engine.Run(1.5f);
        stick.OnPointerUp(null);
        Engine.Run(3.4f);
        for (int i = 0; i < 12 && mark.gameObject.activeSelf; i++) Engine.Step();
        Assert.False(mark.gameObject.activeSelf);
        Assert.Equal(1, hero.GetComponentInChildren<Slider>().value);
    }

    [Fact]
    public void ABikeKeepsItsDepthInStepWithItsHeightAndOnlyMoveIsHeldInTheArea()
    {
        UnitBuilder.Chase();
        var bike = new GameObject("Bike").AddComponent<MotorController>();
        bike.transform.SetParent(new GameObject("Road") { transform = { position = new Vector3(0, 5, 0) } }.transform);
        // Depth comes from the world height, not the local position: the parent sits at y 5, and
        // world y -1 gives z = -1 + 5 = 4.
        bike.transform.position = new Vector3(0, -1, 7);
        Engine.Step();
        Assert.True(bike.transform.position == new Vector3(0, -1, 4));

        // Sixty steps pushing up 4 and left 40 hold the bike at (-20, 0), and z follows to 5.
        for (int i = 0; i < 60; i++)
        {
            bike.Move(Vector2.up, 4);
            bike.Move(Vector2.left, 40);
            Engine.Step();
        }
        Assert.True(bike.transform.position == new Vector3(-20, 0, 5));

        // MoveToTarget reaches (20, -3) exactly, with z following at 2.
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
        // No rider appears within 0.9 s. The first one enters at x = 5 × 16/9 ≈ 8.89, with y
        // between -4 and 0 and z = y + 5.
        Engine.Run(0.9f);
        Assert.Empty(OnScreen.Riders);
        while (OnScreen.Riders.Count == 0) Engine.Step();
        var rider = OnScreen.Riders[0];
        var pos = rider.transform.position;
        Assert.Equal(5 * 16 / 9f, pos.x, 3);
        Assert.InRange(pos.y, -4, 0);
        Assert.Equal(pos.y + 5, pos.z, 3);

        var skeleton = rider.GetComponentInChildren<SkeletonAnimation>();
        // Within 300 steps the rider fires an EnemyAttack bullet while playing shoot, from
        // somewhere between x 0 and 10. After 1.1 s the bullet is over 50 units to its left and
        // the rider is idle again.
        for (int i = 0; i < 300 && Object.FindObjectOfType<Bullet>() == null; i++) Engine.Step();
        var bullet = Object.FindObjectOfType<Bullet>();
        Assert.Equal(TagNames.EnemyAttack, bullet.tag);
        Assert.InRange(rider.transform.position.x, 0, 10);
        Assert.Equal("shoot", skeleton.state.GetCurrent(0).Animation.Name);
        Engine.Run(1.1f);
        Assert.True(bullet.transform.position.x < rider.transform.position.x - 50);
        Assert.Equal("idle", skeleton.state.GetCurrent(0).Animation.Name);

        var bar = rider.GetComponentInChildren<Slider>();
        // 60 damage leaves the bar at 0.4 with a red tint, which fades back to white within 2.1 s.
        // A second 60 kills the rider and disables it back into the pool.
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

        // Two 50-damage hits kill the only rider, and it returns from the pool with a full bar and
        // a white tint. After a second kill and 5 s at one spawn per second, three riders are on
        // screen, so the cap has grown from 1 to 3, one per kill.
        Shoot(rider, 50);
        Shoot(rider, 50);
        while (!rider.gameObject.activeSelf) Engine.Step();
        Assert.Equal(1, rider.GetComponentInChildren<Slider>().value);
        Assert.Equal(Color.white, rider.GetComponentInChildren<SkeletonAnimation>().skeleton.Color);
        Shoot(rider, 100);
        Engine.Run(5f);
        Assert.Equal(3, OnScreen.Riders.Count);
    }

    [Fact]
    public void OutsidePlayNoRiderSpawnsOrMoves()
    {
        var game = UnitBuilder.Chase().game;
        Spawner(spawnTime: 0.2f);
        // Before Play, 2 s at a 0.2 s spawn time produce no rider.
        Engine.Run(2f);
        Assert.Empty(OnScreen.Riders);

        game.Play();
        while (OnScreen.Riders.Count == 0) Engine.Step();
        Engine.Run(0.05f);
        var rider = OnScreen.Riders[0];
        int count = OnScreen.Riders.Count;
        var pos = rider.transform.position;
        // After game over, rider positions and the rider count stay fixed for a full second.
        ChaseEvent.GameOver();
        Engine.Run(1f);
        Assert.True(rider.transform.position == pos);
        Assert.Equal(count, OnScreen.Riders.Count);
    }
}
