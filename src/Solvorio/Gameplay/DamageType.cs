/*
 * Names the kinds of damage a DamageInfo can carry.
 */
namespace Solvorio.Gameplay
{
	public enum DamageType
	{
		Normal,
		Explosion,
		Special
	}
}
