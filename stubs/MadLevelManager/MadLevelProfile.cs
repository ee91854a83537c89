// Stand-in for Mad Level Manager's saved progress (MadLevelManager.MadLevelProfile): each level's
// booleans and its lock, kept in PlayerPrefs. A level is locked until it is unlocked.
using UnityEngine;

namespace MadLevelManager
{
    public static class MadLevelProfile
    {
        static string Key(string level, string property) => "MadLevel_" + level + "_" + property;

        public static bool GetLevelBoolean(string levelName, string property, bool defaultValue)
        {
            return PlayerPrefs.GetInt(Key(levelName, property), defaultValue ? 1 : 0) == 1;
        }

        public static void SetLevelBoolean(string levelName, string property, bool value)
        {
            PlayerPrefs.SetInt(Key(levelName, property), value ? 1 : 0);
        }

        public static bool IsLocked(string levelName) => GetLevelBoolean(levelName, "locked", true);

        public static void SetLocked(string levelName, bool locked) => SetLevelBoolean(levelName, "locked", locked);
    }
}
