/*
 * PreMove receives the delta time, and PrMOrder is a settable integer.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPreMover
	{
		void PreMove(float deltaTime);
		int PrMOrder { get; set; }
	}
}
