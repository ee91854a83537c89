/*
 * Pooled text popup. Each time it is enabled it resets its scale, rises 5 units while scaling to
 * scaleMultiplier over 0.3 s, then returns itself to the pool.
 */
using DG.Tweening;
using DigitalRuby.Pooling;
using TMPro;
using UnityEngine;

public class FloatingText : MonoBehaviour {

	private TextMeshPro textMeshPro;
    private float scaleMultiplier = 2f;
    private Vector3 baseScale;
        
	private void Awake() {
		textMeshPro = GetComponent<TextMeshPro>();
		baseScale = transform.localScale;
    }

	private void OnEnable() {
		// A reused instance would otherwise start from the enlarged scale left by its last run.
		transform.localScale = baseScale;
		Sequence sequence = DOTween.Sequence();
		sequence.Append(transform.DOLocalMoveY(5f, 0.3f).SetRelative(true));
		sequence.Join(transform.DOScale(new Vector3(scaleMultiplier, scaleMultiplier, scaleMultiplier), 0.3f));
		sequence.OnComplete(Despawn);
	}

    /// <summary>
    /// Takes effect on the next OnEnable, because the sequence reads scaleMultiplier when it is
    /// built.
    /// </summary>
    public void SetScale(float scaleValue) {
        scaleMultiplier = scaleValue;
    }

	public void SetText(string text) {
		textMeshPro.text = text;
    }

	public void SetColor(Color textColor) {
		textMeshPro.color = textColor;
	}

	public void Despawn() {
		SpawningPool.ReturnToCache(gameObject);
    }
}
