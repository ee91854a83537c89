namespace Solvorio.Physics
{
	/// <summary>
	/// When a DirectionalPlatform begins to move.
	/// </summary>
	public enum PlatformActivationType
	{
		/// <summary>
		/// It stands still.
		/// </summary>
		NONE,
		ACTIVATE_ON_START
	}
}
