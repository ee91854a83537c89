/*
 * PostMove receives the delta time, and PMOrder is a settable integer.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPostMover
	{
		void PostMove(float deltaTime);
		int PMOrder { get; set; }
	}
}
