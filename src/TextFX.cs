/*
 * Base for components that pop pooled "FloatingText" objects above themselves; subclasses call
 * CreateText with the message and color.
 */
using DigitalRuby.Pooling;
using UnityEngine;

public class TextFX : MonoBehaviour {

	private Transform thisTransform;

	protected Vector2 FXPosition;

    protected virtual void Awake() {
        thisTransform = GetComponent<Transform>();
        // x is the half-width of the random horizontal jitter and y is the height above the
        // object. Subclasses may change these after base.Awake.
        FXPosition = new Vector2(2f, 10f);
    }

    protected void CreateText(string text, Color textColor, bool isOutline = false) {
        // Example: with the default (2, 10) and the object at (5, 0), the text appears at x in [3,
        // 7] and y = 10.
        Vector2 spawnPosition = new Vector2(thisTransform.position.x + Random.Range(-FXPosition.x, FXPosition.x), thisTransform.position.y + FXPosition.y);
		GameObject newFX = SpawningPool.CreateFromCache("FloatingText", spawnPosition, new Quaternion());
		FloatingText floatingText = newFX.GetComponent<FloatingText>();

		floatingText.SetText(text);
		floatingText.SetColor(textColor);
    }
}
