/*
 * Pickup kinds are numbered from 0, with None at -1 and Count equal to 11, the number of pickups.
 */
using UnityEngine;

public enum Pickable {
	None = -1,
	Health,
	Coin_Gold,
	Coin_Silver,
	Coin_Bronze,
	Ammo,
	Ammo_Gun,
	Ammo_Uzi,
	Ammo_Shotgun,
	Ammo_Launcher,
	Health_Small,
    MelriTec,
    Count
}
