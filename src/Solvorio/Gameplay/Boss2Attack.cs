namespace Solvorio.Gameplay
{
	/// <summary>
	/// Boss 2's attacks, recorded as the last one made.
	/// </summary>
	public enum Boss2Attack
	{
		Charge,
		Spit
	}
}
