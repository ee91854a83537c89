/*
 * Shows the size of each health change as floating text, green for gains and HitColor for losses.
 */
using Solvorio.Gameplay;
using UnityEngine;
using UniRx;

public class FloatingTextFX : TextFX {

	[SerializeField] private Health objectHealth;
    private int lastHealth;
	public Color HitColor = Color.red;

	protected override void Awake() {
		base.Awake();
	}

    private void Start() {
        // Seeding with maxHealth means an emission at full health shows nothing.
        lastHealth = objectHealth.maxHealth;
		objectHealth.health.Subscribe(health => CheckHealth(health));
    }

    private void CheckHealth(int health) {
        if (lastHealth != health) {
			// Example: going from 100 to 70 gives damage -30, so the text is "30" in HitColor.
			int damage = health - lastHealth;
			Color textColor = lastHealth <= health ? Color.green : HitColor;
			CreateText(Mathf.Abs(damage).ToString(), textColor);
        }
        lastHealth = health;
    }
}
