namespace Solvorio.Data
{
	/// <summary>
	/// Google Play Games settings: cloud save (saved games) is off.
	/// </summary>
	public static class GameServiceCloudSaveSetings
	{
		public static bool EnableCloudSave = false;
	}
}
