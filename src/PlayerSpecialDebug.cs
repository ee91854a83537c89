/*
 * On Awake, copies the assigned specialLevelText into a static field shared by every instance.
 */
using Solvorio.Gameplay;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSpecialDebug : MonoBehaviour
{

	private static Text staticText;
	public Text specialLevelText;

	void Awake() {
		staticText = specialLevelText;
	}
}
