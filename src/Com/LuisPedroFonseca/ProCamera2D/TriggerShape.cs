/*
 * Trigger area shape: circle at value 0 or rectangle at value 1.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TriggerShape
	{
		CIRCLE,
		RECTANGLE
	}
}
