using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a mission's objectives: its text and whether it was achieved.
/// </summary>
public class MissionUIDetail : MonoBehaviour
{
	[SerializeField] Text description;
	[SerializeField] ToggleSprite achieved;

	public void Setup(bool isAchieved)
	{
		achieved.isOn = isAchieved;
	}

	public void Setup(string text, bool isAchieved)
	{
		description.text = text;
		Setup(isAchieved);
	}
}
