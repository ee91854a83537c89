/*
 * Weapon holder that fires a shell bullet from its own position in the facing direction.
 * InitWeapon loads and pools the shell prefab. ShootWeapon plays the attack sound, spawns a shell,
 * calls Spread, and sets the shell's direction and tag. It then spends one ammo unless the weapon
 * is infinite.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class MachineWeaponHolder : WeaponHolder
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
            shell.SetTag(shell.gameObject, gameObject.tag);

            if (isInfinite)
                return;

            // Fires even at 0 ammo; the clamp only keeps the count from going negative.
            ammo = Mathf.Clamp(ammo - 1, 0, maxAmmo);
        }
    }
}
