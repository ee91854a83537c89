namespace Solvorio.Gameplay
{
	/// <summary>
	/// A sign along x: left is negative, right positive. Right is also written UP and Right, and
	/// left LEFT and Left; each spelling has the same value.
	/// </summary>
	public enum Direction
	{
		NONE = 0,
		LEFT = -1,
		Left = -1,
		UP = 1,
		RIGHT = 1,
		Right = 1
	}
}
