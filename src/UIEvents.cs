using UnityEngine;

/// <summary>
/// UI events: pause, resume, finish, dead and revive, valued 0 to 4.
/// </summary>
public enum UIEvents {
	Pause,
	Resume,
	Finish,
	Dead,
	Revive
}
