/*
 * Flashes the renderer with blinkColor through a MaterialPropertyBlock each time the watched
 * health drops. Start waits for one end of frame before creating and applying the block, and for
 * another before subscribing to health.
 */
using Solvorio.Gameplay;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class SkeletonBlinkingFX : MonoBehaviour {

	[SerializeField] private Renderer thisRenderer;
	private MaterialPropertyBlock block;

	[SerializeField] private Health objectHealth;
	[SerializeField] private Color blinkColor;
    /// <summary>
    /// Seeded with maxHealth in Start, so an emission at full health does not flash.
    /// </summary>
    private int lastHealth;

	private IEnumerator Start() {
		yield return new WaitForEndOfFrame();
        block = new MaterialPropertyBlock();
		SetRendererBlock();
		
		yield return new WaitForEndOfFrame();

        lastHealth = objectHealth.maxHealth;
        objectHealth.health.Subscribe(x => {
			CheckBlinking(x);
		});
	}

	private bool checkHealth(int lastHealth, int currentHealth) {
		Debug.Log(lastHealth + " : " + currentHealth);
		return lastHealth > currentHealth;
	}

	private void SetRendererBlock() {
		if (thisRenderer == null) {
			thisRenderer = GetComponent<Renderer>();
		}

		// If no renderer is assigned or found, the block is not applied here.
		if (thisRenderer != null)
			thisRenderer.SetPropertyBlock(block);
	}

	private void CheckBlinking(int currentHealth) {
        // Each drop starts its own coroutine, so flashes from close drops overlap on the same
        // block.
        if (currentHealth < lastHealth) {
			StartCoroutine(FlashRoutine());
        }

        lastHealth = currentHealth;
    }

    /// <summary>
    /// With the defaults this is one blink: the fill is set to blinkColor for 0.15 s, then alpha is
    /// cleared and one more frame is waited.
    /// </summary>
    IEnumerator FlashRoutine(int blinkAmount = 1, float delayPerBlink = 0.15f) {
        // The tint shows only if the material's shader reads these two properties.
        int _fillAlpha = Shader.PropertyToID("_FillAlpha");
		int _fillColor = Shader.PropertyToID("_FillColor");

        for (int i = 0; i < blinkAmount; i++) {
            block.SetFloat(_fillAlpha, blinkColor.a);
            block.SetColor(_fillColor, blinkColor);
            thisRenderer.SetPropertyBlock(block);

            yield return new WaitForSeconds(delayPerBlink);
            
            // Only the alpha is cleared; the fill color stays in the block until the next blink
            // overwrites it.
            block.SetFloat(_fillAlpha, 0);
            thisRenderer.SetPropertyBlock(block);

            yield return null;
        }

    }
}
