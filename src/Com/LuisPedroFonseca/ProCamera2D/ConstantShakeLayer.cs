/*
 * Serializable shake layer: a Vector2 frequency range plus horizontal, vertical and depth
 * amplitudes, each limited to 0–100 in the inspector.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	[System.Serializable]
	public struct ConstantShakeLayer
	{
		[MinMaxSlider(0.001f, 10f)]
		public Vector2 Frequency;
		[Range (0f, 100f)]
		public float AmplitudeHorizontal;
		[Range (0f, 100f)]
		public float AmplitudeVertical;
		[Range (0f, 100f)]
		public float AmplitudeDepth;
	}
}
