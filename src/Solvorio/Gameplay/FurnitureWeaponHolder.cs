/*
 * Weapon holder that rains furniture down from a horizontal strip instead of firing from the
 * holder itself. InitWeapon loads four numbered bullet prefab variants and pools each one. Each
 * ShootWeapon schedules 9 to 11 delayed drops, each a random variant falling straight down from a
 * random x between minX and maxX. It also drops one pickable after 3 seconds. A sound plays for
 * each drop, and ammo is never changed.
 */
using MovementEffects;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class FurnitureWeaponHolder : WeaponHolder
    {
        [SerializeField] private Pickable[] pickable;
        public FurnitureBullet[] furnitureBulletPrefab;
        public Transform spawnTransform;

        public float minX;
        public float maxX;

        protected override void InitWeapon()
        {
            ammo = maxAmmo;
            furnitureBulletPrefab = new FurnitureBullet[4];

            for (int i = 0; i < furnitureBulletPrefab.Length; i++)
            {
                // Loads Bullet_<type>_0 through Bullet_<type>_3. If one is missing, Load returns
                // null and the next line throws.
                furnitureBulletPrefab[i] = Resources.Load<FurnitureBullet>("Bullet/Bullet_" + type.ToString() + "_" + i);
                ObjectPool.CreatePool(furnitureBulletPrefab[i].GetComponent<PooledObject>());
            }
        }

        public override void ShootWeapon()
        {
            // The integer overload excludes the upper bound, so this gives 9, 10 or 11.
            int randomBullet = Random.Range(9, 12);

            for (int i = 0; i < randomBullet; i++)
            {
                // Each drop waits its own random 0.5 to 4 seconds, so drops overlap and arrive out
                // of order.
                Timing.RunCoroutine(DelayedShoot(Random.Range(0.5f, 4f)));
            }
            Timing.RunCoroutine(DelayedItem());
        }

        private IEnumerator<float> DelayedItem()
        {
            // Adds up frame time until 3 seconds have passed, then drops one random pickable. The
            // array must not be empty, or the indexing throws.
            for (var i = 0f; i < 3f; i += Time.deltaTime) yield return Timing.DeltaTime;
            PickableSpawner.SpawnPickable(pickable[Random.Range(0, pickable.Length)], GetSpawnPosition());
        }

        private Vector3 GetSpawnPosition()
        {
            // Y and z come from spawnTransform, so only x varies.
            return new Vector3(Random.Range(minX, maxX), spawnTransform.position.y, spawnTransform.position.z);
        }

        private IEnumerator<float> DelayedShoot(float delayTime)
        {
            for (var i = 0f; i < delayTime; i += Time.deltaTime) yield return Timing.DeltaTime;

            AudioController.Play(attack.soundID);
            var pos = GetSpawnPosition();

            var bullet = furnitureBulletPrefab[Random.Range(0, furnitureBulletPrefab.Length)].Spawn(pos);
            bullet.damageInfo = attack.damageInfo;
            // -90 degrees points straight down.
            bullet.SetAngle(-90);
            bullet.SetTag(bullet.gameObject, gameObject.tag);
        }
    }
}
