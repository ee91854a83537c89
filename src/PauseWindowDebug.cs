/*
 * Shows or hides its window object; UIManagerDebug wires it to gameplay events.
 */
using UnityEngine;

public class PauseWindowDebug : MonoBehaviour {

	[SerializeField] private GameObject window;

	public void OnSetActivePause(bool isActive) {
		window.SetActive(isActive);
	}

}
