/*
 * Weapon holder that fires a shell bullet in the facing direction, tilted by the holder's own
 * rotation. InitWeapon loads and pools the shell prefab. ShootWeapon plays the sound, spawns the
 * shell, calls Spread, and sets direction, angle and tag before spending ammo unless the weapon is
 * infinite.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class ShellWeaponHolder : WeaponHolder
    {
        public ShellBullet shellBulletPrefab;

        protected override void InitWeapon()
        {
            ammo = maxAmmo;
            shellBulletPrefab = Resources.Load<ShellBullet>("Bullet/Bullet_" + type.ToString());
            ObjectPool.CreatePool(shellBulletPrefab.GetComponent<PooledObject>());
        }

        public override void ShootWeapon()
        {
            AudioController.Play(attack.soundID);

            var shell = shellBulletPrefab.Spawn(transform.position);
            shell.damageInfo = attack.damageInfo;
            shell.Spread();
            shell.SetDirection(charAnimation.isFacingRight);
            // Uses the holder's local z rotation, which localEulerAngles reports from 0 to 360, so
            // rotating the holder tilts the shot.
            shell.SetAngle(transform.localEulerAngles.z);
            shell.SetTag(shell.gameObject, gameObject.tag);

            if (isInfinite)
                return;

            ammo = Mathf.Clamp(ammo - 1, 0, maxAmmo);
        }
    }
}
