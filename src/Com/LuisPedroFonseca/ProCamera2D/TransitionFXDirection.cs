/*
 * Transition effect direction: horizontal at value 0 (the default) or vertical.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TransitionFXDirection
	{
		Horizontal,
		Vertical
	}
}
