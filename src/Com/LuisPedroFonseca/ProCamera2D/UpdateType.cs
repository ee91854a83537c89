/*
 * When updates run: in LateUpdate, in FixedUpdate, or manually.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum UpdateType
	{
		LateUpdate,
		FixedUpdate,
		ManualUpdate
	}
}
