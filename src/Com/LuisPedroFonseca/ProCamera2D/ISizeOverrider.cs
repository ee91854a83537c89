/*
 * Returns a replacement size for a delta time and exposes a settable SOOrder value.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface ISizeOverrider
	{
		float OverrideSize(float deltaTime, float originalSize);
		int SOOrder { get; set; }
	}
}
