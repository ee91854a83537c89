/*
 * Movement plane: XY at value 0 (the default), XZ or YZ.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum MovementAxis
	{
		XY,
		XZ,
		YZ
	}
}
