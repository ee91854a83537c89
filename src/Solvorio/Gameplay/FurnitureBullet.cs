namespace Solvorio.Gameplay
{
	/// <summary>
	/// A piece of furniture dropped by the furniture weapon; it falls at the angle it is given.
	/// </summary>
	public class FurnitureBullet : Bullet
	{
	}
}
