using UnityEngine;

/// <summary>
/// One intel of the mission on the HUD, lit once it is found.
/// </summary>
public class IntelIcon : MonoBehaviour
{
	[SerializeField] GameObject lit;

	public void Toggle(bool isOn)
	{
		lit.SetActive(isOn);
	}
}
