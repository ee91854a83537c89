/*
 * Weapon holder that lobs a spit bullet at a fixed angle, mirrored according to facing. It also
 * hands the bullet a second damage record, ground, as its spit info. InitWeapon loads and pools
 * the prefab and defaults the target to the player. ShootWeapon spends one ammo unless the weapon
 * is infinite.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class SpitWeaponHolder : WeaponHolder
    {
        public SpitBullet spitBulletPrefab;
        protected Transform target;
        [SerializeField] private float spitAngle;
        public DamageInfo ground;

        protected override void InitWeapon()
        {
            ammo = maxAmmo;
            spitBulletPrefab = Resources.Load<SpitBullet>("Bullet/Bullet_" + type.ToString());
            ObjectPool.CreatePool(spitBulletPrefab.GetComponent<PooledObject>());
            if (target == null)
                target = Player.Instance.transform;
        }

        /// <summary>
        /// Hides the base overload with the same body. Either one ends in this class's InitWeapon
        /// override.
        /// </summary>
        public void InitWeapon(WeaponType weaponType, int ammoVal)
        {
            maxAmmo = ammoVal;
            type = weaponType;

            InitWeapon();
        }

        public override void ShootWeapon()
        {
            // Plays the sound named after the shoot animation, not attack.soundID.
            AudioController.Play(AnimationNames.shoot.ToString());

            var spit = spitBulletPrefab.Spawn(transform.position);
            spit.damageInfo = attack.damageInfo;
            spit.spitInfo = ground;
            // Facing left gives spitAngle - 2(spitAngle + 90), which is -spitAngle - 180, the
            // mirror image across the vertical. For example, 30 when facing right becomes -210,
            // the same direction as 150.
            spit.SetAngle(spitAngle + (!charAnimation.isFacingRight ? (spitAngle + 90) * -2 : 0));
            spit.SetTag(spit.gameObject, gameObject.tag);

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
