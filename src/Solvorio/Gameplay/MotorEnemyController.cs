/*
 * Creates the pools for enemies and attack markers and spawns enemies while the chase state is
 * Play. An enemy appears at the right screen edge at a random height when fewer than maxEnemy are
 * alive and the spawn timer has run down. The first spawn comes after about one second. Each death
 * lowers the live count and raises the cap by one, up to 25.
 */
using System;
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class MotorEnemyController : MonoBehaviour
    {
        [SerializeField]
        MotorEnemy prefabEnemy;
        [SerializeField]
        ChaseEnemyAttack prefabAttack;
        [SerializeField]
        Transform player;
        [SerializeField]
        int maxEnemy = 5;
        [SerializeField]
        float enemySpawnTime = 10f;
        Timer enemySpawnCD;
        int currentEnemy;
        Vector2 enemySpawnPoint;
        void Awake()
        {
            ObjectPool.CreatePool<MotorEnemy>(prefabEnemy);
            ObjectPool.CreatePool(prefabAttack);
            enemySpawnCD = new Timer(enemySpawnTime);
            enemySpawnCD.curTime = 1f;
            // The spawn point is the right edge of the screen at mid-height, converted to world
            // space at the near clip plane; only its y is changed per spawn.
            enemySpawnPoint = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight * 0.5f, Camera.main.nearClipPlane));
        }

        // Update is called once per frame
        void Update()
        {
            if (ChaseEvent.CurrentState() != ChaseGameState.Play) return;
            if (currentEnemy < maxEnemy)
            {
                if (enemySpawnCD.curTime > 0f)
                {
                    enemySpawnCD.curTime -= Time.deltaTime;
                }
                else
                {
                    enemySpawnPoint.y = UnityEngine.Random.Range(MoveArea.instance.min.y, MoveArea.instance.max.y);
                    var enemy = prefabEnemy.Spawn(enemySpawnPoint);
                    // The handlers are assigned only on an enemy's first spawn; reused pooled
                    // enemies keep them.
                    if (enemy.onDead == null)
                    {
                        enemy.onDead = EnemyDead;
                        enemy.onAttack = EnemyAttack;
                    }
                    // Each spawn gets a random speed between 4 and 7.
                    enemy.Setup(UnityEngine.Random.Range(4f, 7f));
                    currentEnemy++;
                    enemySpawnCD.RandomReset();
                }
            }
        }

        /// <summary>
        /// A rider of the Target kind marks the player: the marker wanders around them, then hurts
        /// them if it is still over them.
        /// </summary>
        void EnemyAttack()
        {
            prefabAttack.Spawn(player.position).Setup(player);
        }

        void EnemyDead()
        {
            // Starting from 5, each death raises the cap to 6, 7 and so on, stopping at 25.
            currentEnemy--;
            if (maxEnemy < 25)
            {
                maxEnemy++;
            }
        }
    }
}
