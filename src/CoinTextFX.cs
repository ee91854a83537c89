/*
 * Shows a yellow floating "+value" text when the coin's collected flag turns true, using TextFX's
 * spawning.
 */
using UniRx;
using UnityEngine;

public class CoinTextFX : TextFX {

    [SerializeField] private CoinItem _coinItem;

	protected override void Awake() {
		base.Awake();

		if (_coinItem == null) {
            _coinItem = GetComponent<CoinItem>();
        }
	}

	private void Start() {
        _coinItem.isCollected.Subscribe(CheckCollected);
        // A zero offset places the text straight above nothing and without jitter, replacing the
        // (2, 10) default from the base Awake.
        FXPosition = Vector2.zero;
	}

    private void CheckCollected(bool value) {
        if (value) {
            CreateText("+" + _coinItem.CoinValue, Color.yellow);
        }
    }

}
