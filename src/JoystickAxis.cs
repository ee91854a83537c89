using UnityEngine;

/// <summary>
/// Horizontal is 0 and therefore the default for an unset axis.
/// </summary>
public enum JoystickAxis {
	Horizontal,
	Vertical
}
