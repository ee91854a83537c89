/*
 * Base shooting for riders: plays the weapon's attack animation once, queues the idle animation to
 * loop on track 0 after it, then fires through the WeaponHolder.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public abstract class MotorWeapon : MonoBehaviour
    {
        [SerializeField]
        protected WeaponHolder weapon;
        [SerializeField]
        protected CharacterAnimation charAnim;
        [SerializeField]
        private string idle;

        public virtual void ShootWeapon()
        {
            charAnim.SetAnimation(weapon.attack.animationName, false);
            charAnim.skeletonAnimation.AnimationState.AddAnimation(0, idle, true, 0);
            weapon.ShootWeapon();
        }
    }
}
