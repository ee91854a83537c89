namespace Solvorio.Gameplay
{
	/// <summary>
	/// How a contact between two tagged colliders counts; see CollisionUtility.
	/// </summary>
	public enum CollisionType
	{
		Damage,
		PlayerToEnemyHealth,
		Hitable,
		Global,
		InstantKill,
		Unknown
	}
}
