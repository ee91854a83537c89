/*
 * The side used by a transition effect: left, right, up or down, valued 0 to 3.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TransitionFXSide
	{
		Left,
		Right,
		Up,
		Down
	}
}
