/*
 * Applies health and ammo pickups to the player: while enabled it listens to the static pickable
 * events and clamps healed health to 0..maxHealth. It passes ammo to the weapon holder before
 * broadcasting the change.
 */
using UnityEngine;
using Solvorio.Gameplay;

public class PickItemReciever : MonoBehaviour
{
    [SerializeField] private Health health;
    [SerializeField] private WeaponHolder weapon;

    private void OnEnable()
    {
        BasePickable.ammoItemE += GetAmmo;
        BasePickable.healthItemE += GetHealth;
    }

    private void OnDisable()
    {
        BasePickable.ammoItemE -= GetAmmo;
        BasePickable.healthItemE -= GetHealth;
    }

    private void GetHealth(int aid)
    {
        // For example, health 90 plus 20 with max 100 gives 100.
        health.health.Value = Mathf.Clamp(health.health.Value + aid, 0, health.maxHealth);
    }

    private void GetAmmo(WeaponType type, int ammo)
    {
        weapon.InitWeapon(type, ammo);
        GameplayEventsManager.OnPlayerModifyWeapon(type, ammo);
    }
}
