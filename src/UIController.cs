using UnityEngine;

/// <summary>
/// The UI's back-button state: false while a loading screen or a dialog holds the screen.
/// </summary>
public class UIController : MonoBehaviour
{
	public static bool enableBackButton = true;
}
