/*
 * Restores normal time, then revives the player and hides the dead window if a spawn position is
 * recorded. Otherwise it reloads scene sceneID.
 */
using Solvorio.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReviveDebug : MonoBehaviour {

	[SerializeField] private int sceneID;

	public void OnRevive() {
		Time.timeScale = 1f;
		if (Player.Instance.spawnPosition != Vector3.zero) {
			GameplayEventsManager.OnRevive();
			GameplayEventsManager.OnSetActiveDead(false);
		} else {
			SceneManager.LoadScene(sceneID);
		}
	}
}
