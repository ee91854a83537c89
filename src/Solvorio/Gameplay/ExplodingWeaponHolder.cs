/*
 * Fires pooled exploding bullets. The prefab is loaded by weapon type and pooled once at init.
 * Each shot spawns one bullet, copies damage and explosion data, aims it by facing and spends one
 * ammo.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
	public class ExplodingWeaponHolder : WeaponHolder
	{
		public ExplodingBullet explodingBulletPrefab;
		public DamageInfo explode;

		protected override void InitWeapon()
		{
			ammo = maxAmmo;
			explodingBulletPrefab = Resources.Load<ExplodingBullet>("Bullet/Bullet_" + type);
			ObjectPool.CreatePool<PooledObject>(explodingBulletPrefab.GetComponent<PooledObject>());
		}

		public override void ShootWeapon()
		{
			AudioController.Play(attack.soundID);
			ExplodingBullet bullet = explodingBulletPrefab.Spawn(transform.position, Quaternion.identity);
			bullet.damageInfo = attack.damageInfo;
			bullet.explodingInfo = explode;
			bullet.SetDirection(charAnimation.isFacingRight);
            bullet.SetTag(bullet.gameObject, gameObject.tag);
			// Clamping keeps ammo at zero once it is empty.
			ammo = Mathf.Clamp(ammo - 1, 0, maxAmmo);
		}
	}
}
