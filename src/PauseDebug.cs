/*
 * Holds only an empty per-frame Update and has no other behavior.
 */
using UnityEngine;

public class PauseDebug : MonoBehaviour {

	private void Update() {
	}

}
