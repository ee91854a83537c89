// Stand-in for Mad Level Manager's level API (MadLevelManager.MadLevel): a level is the scene of
// the same name. The level configuration (the levels in order, with their type and group) is set
// by the stub-only AddLevel, as the configuration asset would list it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MadLevelManager
{
    public static class MadLevel
    {
        public enum Type { Level }

        internal class Level { public string name, group; public Type type; }

        internal static readonly List<Level> levels = new List<Level>();

        static MadLevel() => Engine.OnReset(levels.Clear);

        /// <summary>Stub-only: appends a level to the configuration.</summary>
        public static void AddLevel(string name, Type type, string group)
        {
            levels.Add(new Level { name = name, type = type, group = group });
        }

        static int CurrentIndex => levels.FindIndex(l => l.name == currentLevelName);

        public static string currentLevelName => SceneManager.GetActiveScene().name;
        public static string currentGroupName => CurrentIndex < 0 ? null : levels[CurrentIndex].group;
        public static bool HasNext() => CurrentIndex >= 0 && CurrentIndex + 1 < levels.Count;
        public static string GetNextLevelName() => HasNext() ? levels[CurrentIndex + 1].name : null;
        public static void LoadLevelByName(string levelName) => SceneManager.LoadScene(levelName);
        public static void ReloadCurrent() => SceneManager.LoadScene(currentLevelName);
    }
}
