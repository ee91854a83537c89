/*
 * Turns the child SkeletonGhost trail on while the player's isPoweredUp stream is true and off
 * when it is false.
 */
using Solvorio.Gameplay;
using UniRx;
using UnityEngine;
using Spine.Unity.Modules;

[RequireComponent(typeof(Player))]
public class GhostFX : MonoBehaviour {
	
	private SkeletonGhost ghostFX;

	private void Awake() {
		ghostFX = GetComponentInChildren<SkeletonGhost>();
	}

	private void Start() {
		GetComponent<Player>().isPoweredUp.Subscribe(ToggleGhostFX);
	}

	private void ToggleGhostFX(bool toggleValue) {
		ghostFX.ghostingEnabled = toggleValue;
	}
}
