/*
 * A pooled enemy rider that repeats a cycle. It picks a random point, drives there, attacks once,
 * waits cd seconds, then picks a new point. Projectile riders attack by firing their weapon;
 * Target riders invoke onAttack. Hits from Health lower health, flash the rider and update its
 * bar; at zero, onDead fires and the rider is recycled. Setup resets speed, tint, health, depth
 * and destination for each reuse. Update does nothing unless the chase state is Play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Solvorio.Gameplay
{
    public class MotorEnemy : MonoBehaviour
    {
        [SerializeField]
        MotorAnimation animController;
        [SerializeField]
        MotorController bike;
        [SerializeField]
        MotorWeapon weapon;
        [SerializeField]
        Health health;
        [SerializeField]
        Slider healthBar;
        [SerializeField]
        float speed = 5f;
        float cd = 2f;
        Vector2 targetPos;
        bool isAttack;
        /// <summary>
        /// Assigned by the spawner the first time this pooled enemy is spawned.
        /// </summary>
        public Action onDead, onAttack;
        [SerializeField]
        EnemyAttackType attackType = EnemyAttackType.Projectile;

        private void OnEnable()
        {
            health.onHitE += Health_onHitE;
        }

        private void OnDisable()
        {
            health.onHitE -= Health_onHitE;
        }

        private void Health_onHitE(DamageInfo damageData, Vector3 damagePosition)
        {
            health.Damage(damageData.damage);
            animController.GotHit();
            // The bar shows the health fraction; 30 of 100 gives 0.3.
            healthBar.value = (float)health.health.Value / (float)health.maxHealth;
            if (health.health.Value <= 0)
            {
                Dead();
            }
        }

        public void Setup(float speed)
        {
            this.speed = speed;
            animController.ChangeColor(Color.white);
            health.health.Value = health.maxHealth;
            healthBar.value = (float)health.health.Value / (float)health.maxHealth;
            bike.InitializePos();
            GetMoveCoordinate();
            isAttack = false;
        }

        void Start()
        {
            GetMoveCoordinate();
        }

        void Dead()
        {
            if (onDead != null)
            {
                onDead();
            }
            ObjectPool.Recycle(this);
        }

        void Update()
        {
            if (ChaseEvent.CurrentState() != ChaseGameState.Play) return;
            // An attack happens only once, on the frame the rider comes within 0.1 units of its
            // point; isAttack then blocks further attacks until the wait ends.
            if (!isAttack)
            {
                if (Vector2.Distance(transform.position, targetPos) >= 0.1f)
                {
                    bike.MoveToTarget(targetPos, speed);
                }
                else
                {
                    isAttack = true;
                    switch (attackType)
                    {
                        case EnemyAttackType.Projectile:
                            weapon.ShootWeapon();
                            break;
                        case EnemyAttackType.Target:
                            if (onAttack != null)
                            {
                                onAttack();
                            }
                            break;
                    }
                }
            }
            else if (cd >= 0f)
            {
                cd -= Time.deltaTime;
            }
            else
            {
                isAttack = false;
                GetMoveCoordinate();
                cd = 2f;
            }
        }

        void GetMoveCoordinate()
        {
            // Adding 20 to min.x keeps destinations toward the right of the area. With min.x -30
            // and max.x 30, x falls in [-10,30].
            targetPos.x = UnityEngine.Random.Range(MoveArea.instance.min.x + 20f, MoveArea.instance.max.x);
            targetPos.y = UnityEngine.Random.Range(MoveArea.instance.min.y, MoveArea.instance.max.y);
        }
    }
}
