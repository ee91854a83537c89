/*
 * Returns an adjusted size delta for a delta time and exposes a settable SDCOrder value.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface ISizeDeltaChanger
	{
		float AdjustSize(float deltaTime, float originalDelta);
		int SDCOrder { get; set; }
	}
}
