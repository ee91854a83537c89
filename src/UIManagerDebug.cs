/*
 * Connects the pause, dead and finish gameplay events to three PauseWindowDebug windows, so each
 * event shows or hides its window.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIManagerDebug : MonoBehaviour {

	[SerializeField] private PauseWindowDebug Pause;
	[SerializeField] private PauseWindowDebug Dead;
	[SerializeField] private PauseWindowDebug Finish;

	private void OnEnable() {
		GameplayEventsManager.OnSetActivePauseE += Pause.OnSetActivePause;
		GameplayEventsManager.OnSetActiveDeadE += Dead.OnSetActivePause;
		GameplayEventsManager.OnSetActiveFinishE += Finish.OnSetActivePause;
	}


	private void OnDisable() {
		// Each += in OnEnable is paired with a -= here; a missing pair would leave a window
		// reacting to the static event while this manager is disabled.
		GameplayEventsManager.OnSetActivePauseE -= Pause.OnSetActivePause;
		GameplayEventsManager.OnSetActiveDeadE -= Dead.OnSetActivePause;
		GameplayEventsManager.OnSetActiveFinishE -= Finish.OnSetActivePause;
	}
}
