/*
 * Rails mode, with explicit values: Disable is 0 and Enable is 1.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TriggerRailsMode
	{
		Disable = 0,
		Enable = 1
	}
}
