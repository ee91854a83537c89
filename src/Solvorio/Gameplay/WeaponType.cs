namespace Solvorio.Gameplay
{
	/// <summary>
	/// The player's guns; COUNT stands for no weapon.
	/// </summary>
	public enum WeaponType
	{
		GUN,
		UZI,
		SHOTGUN,
		LAUNCHER,
		COUNT
	}
}
