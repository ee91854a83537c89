/*
 * Returns an adjusted position delta for a frame time and exposes a settable PDCOrder value.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPositionDeltaChanger
	{
		Vector3 AdjustDelta(float deltaTime, Vector3 originalDelta);
		int PDCOrder { get; set; }
	}
}
