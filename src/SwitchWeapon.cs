/*
 * Switches the weapon when the SWITCH input is pressed or Switch is called from the UI. It also
 * shows the weapon name and ammo reported by the weapon-modified event.
 */
using Solvorio.Controller;
using Solvorio.Gameplay;
using UnityEngine;
using UnityEngine.UI;

public class SwitchWeapon : MonoBehaviour {

    [SerializeField] private AttackInfoHolder attackInfoHolder;

    [SerializeField] private Text weaponText;
    [SerializeField] private Text ammoText;

	/// <summary>
	/// Subscribed only while enabled, so the labels miss any change made while the object is
	/// disabled.
	/// </summary>
	private void OnEnable() {
        GameplayEventsManager.OnPlayerModifyWeaponE += OnPlayerModifyWeapon;
    }

    private void OnDisable() {
        GameplayEventsManager.OnPlayerModifyWeaponE -= OnPlayerModifyWeapon;
    }

    private void Update() {
        if (PlayerInput.GetKeyDown(InputActions.SWITCH)) {
            Switch();
        }
    }

    public void Switch() {
        attackInfoHolder.SwitchWeapon();
    }

    private void OnPlayerModifyWeapon(WeaponType weaponType, int ammo) {
        // The weapon is shown by its enum name.
        weaponText.text = weaponType.ToString();
        ammoText.text = ammo.ToString();
    }
}
