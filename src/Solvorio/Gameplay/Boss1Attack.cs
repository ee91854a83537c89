namespace Solvorio.Gameplay
{
	/// <summary>
	/// Boss 1's attacks, recorded so the next one is chosen from the last.
	/// </summary>
	public enum Boss1Attack
	{
		Punch,
		Charge,
		Grab
	}
}
