/*
 * Base weapon holder plus a shared aiming offset. Start calls the virtual InitWeapon, which
 * subclasses override to load their own prefab from Bullet/Bullet_ plus the weapon type name and
 * to create its pool. ShootWeapon then spawns pooled bullets carrying the attack's damage and the
 * holder's tag, and spends ammo unless isInfinite is set. InitWeapon(type, ammo) resets type and
 * capacity at runtime and refills ammo.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class Constant
    {
        /// <summary>
        /// Added to a target's position when aiming, so shots go 5 units above the target's origin.
        /// </summary>
        public static readonly Vector3 PositionAddition = new Vector3(0, 5f, 0);
    }

    public class WeaponHolder : MonoBehaviour
    {
        public int ammo;
        public int maxAmmo;
        public WeaponType type;
        public AttackInfo attack;
        public Bullet bulletPrefab;
        public CharacterAnimation charAnimation;
        public bool isInfinite;
        [SerializeField] protected Transform weaponTransform;
        [SerializeField] protected ParticleSystem muzzleParticle;

        protected void Start()
        {
            // Runs once when the component starts. The prefab and pool it sets up depend on the
            // serialized type.
            InitWeapon();
        }

        protected virtual void InitWeapon()
        {
            ammo = maxAmmo;
            bulletPrefab = Resources.Load<Bullet>("Bullet/Bullet_" + type.ToString());
            ObjectPool.CreatePool(bulletPrefab.GetComponent<PooledObject>());
        }

        /// <summary>
        /// Sets type and capacity, then goes through the virtual InitWeapon so that a subclass
        /// override reloads its own prefab. Ammo is refilled to the new maximum.
        /// </summary>
        public void InitWeapon(WeaponType weaponType, int ammoVal)
        {
            maxAmmo = ammoVal;
            type = weaponType;

            InitWeapon();
        }

        public virtual void MultipleShootWeapon()
        {
        }

        public virtual void ShootWeapon()
        {
            // Unity's overloaded equality reports a destroyed component as null, so a call on a
            // destroyed holder does nothing.
            if (this == null)
                return;

            AudioController.Play(attack.soundID);

            var bullet = bulletPrefab.Spawn(transform.position);
            bullet.damageInfo = attack.damageInfo;
            bullet.SetDirection(charAnimation.isFacingRight);
            bullet.SetTag(bullet.gameObject, gameObject.tag);

            if (isInfinite)
                return;

            // Fires even at 0 ammo; the clamp only keeps ammo from dropping below 0.
            ammo = Mathf.Clamp(ammo - 1, 0, maxAmmo);
        }

        /// <summary>
        /// Mirrors the weapon's local x: 1.5 becomes -1.5, and a second call restores it.
        /// </summary>
        public void FlipX()
        {
            var weaponLocalPosition = weaponTransform.localPosition;
            weaponLocalPosition.x = -weaponLocalPosition.x;
            weaponTransform.localPosition = weaponLocalPosition;
        }

        protected void MuzzleParticle()
        {
            // The muzzle effect is optional; without one, shots simply skip it.
            if (muzzleParticle != null)
                muzzleParticle.Play();
        }
    }
}
