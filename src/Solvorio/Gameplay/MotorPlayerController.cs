/*
 * Drives the player's rider while the chase state is Play. It moves horizontally at full speed and
 * vertically at half speed from the joystick axes, and shoots while the shoot input is held. The
 * damage setter is the single damage path, used by Health hit events and by ChaseEnemyAttack. It
 * applies the damage, flashes the rider, updates the health bar and raises game over.
 */
using Solvorio.Controller;
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class MotorPlayerController : MonoBehaviour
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
        UnityEngine.UI.Slider healthBar;
        public const string hor = "Horizontal";
        public const string ver = "Vertical";
        [SerializeField]
        float speed = 10f;
        
        public int damage
        {
            set
            {
                health.Damage(value);
                animController.GotHit();
                healthBar.value = (float)health.health.Value / (float)health.maxHealth;
                // Game over fires only when health is exactly zero.
                if (health.health.Value == 0)
                {
                    ChaseEvent.GameOver();
                }
            }
        }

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
            damage = damageData.damage;
        }

        void Update()
        {
            OnUpdate();
        }

        void OnUpdate()
        {
            if (ChaseEvent.CurrentState() != ChaseGameState.Play) return;
            if (JoyStick.GetAxis(JoystickAxis.Horizontal) != 0f)
            {
                bike.Move(Vector2.right * JoyStick.GetAxis(JoystickAxis.Horizontal), speed);
            }

            if (JoyStick.GetAxis(JoystickAxis.Vertical) != 0f)
            {
                // Vertical movement runs at half the horizontal speed.
                bike.Move(Vector2.up * JoyStick.GetAxis(JoystickAxis.Vertical), speed * 0.5f);
            }

            if (PlayerInput.GetKey(InputActions.SHOOT))
            {
                weapon.ShootWeapon();
            }
        }
    }
}
