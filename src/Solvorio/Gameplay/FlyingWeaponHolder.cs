/*
 * Weapon holder that aims each shot at a target instead of firing left or right; the target is the
 * player by default. InitWeapon loads the bullet prefab and its pool and picks the target.
 * ShootWeapon plays the muzzle effect and sound, spawns a bullet angled toward a point above the
 * target, and spends one ammo unless the weapon is infinite.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class FlyingWeaponHolder : WeaponHolder
    {
        protected Transform target;

        protected override void InitWeapon()
        {
            ammo = maxAmmo;
            bulletPrefab = Resources.Load<Bullet>("Bullet/Bullet_" + type.ToString());
            ObjectPool.CreatePool(bulletPrefab.GetComponent<PooledObject>());
            // Only fills an unset target, so a target assigned earlier is kept.
            if (target == null)
                target = Player.Instance.transform;
        }

        public void InitWeapon(WeaponType weaponType, int ammoVal)
        {
            maxAmmo = ammoVal;
            type = weaponType;

            InitWeapon();
        }

        public float AngleSigned(Vector3 v1, Vector3 v2)
        {
            // Returns the angle in degrees from v1 to v2, between -180 and 180. From (0,0) to
            // (1,1) gives 45, and to (-1,0) gives 180.
            return Mathf.Atan2(v2.y - v1.y, v2.x - v1.x) * 180 / Mathf.PI;
        }

        public override void ShootWeapon()
        {
            // A missing or destroyed target skips the shot without using ammo.
            if (target == null)
                return;

            MuzzleParticle();
            AudioController.Play(attack.soundID);

            var bullet = bulletPrefab.Spawn(transform.position);
            bullet.damageInfo = attack.damageInfo;
            bullet.SetAngle(AngleSigned(transform.position, target.position + Constant.PositionAddition));
            bullet.SetTag(bullet.gameObject, gameObject.tag);

            if (isInfinite)
                return;

            ammo = Mathf.Clamp(ammo - 1, 0, maxAmmo);
        }

        public void FlipX()
        {
            var weaponLocalPosition = weaponTransform.localPosition;
            weaponLocalPosition.x = -weaponLocalPosition.x;
            weaponTransform.localPosition = weaponLocalPosition;
        }
    }
}
