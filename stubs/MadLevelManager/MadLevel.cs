// Stand-in for Mad Level Manager's level API (MadLevelManager.MadLevel): each configured level has
// its name and the scene that plays it; the current level is the one whose scene is active. The
// level configuration (the levels in order, with their type, group and scene) is set by the
// stub-only AddLevel, as the configuration asset would list it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MadLevelManager
{
    public static class MadLevel
    {
        public enum Type { Level }

        internal class Level { public string name, group, scene; public Type type; }

        internal static readonly List<Level> levels = new List<Level>();

        static MadLevel() => Engine.OnReset(levels.Clear);

        /// <summary>Stub-only: appends a level to the configuration.</summary>
        public static void AddLevel(string name, Type type, string group, string scene)
        {
            levels.Add(new Level { name = name, type = type, group = group, scene = scene });
        }

        static int CurrentIndex => levels.FindIndex(l => l.scene == SceneManager.GetActiveScene().name);

        public static string currentLevelName => CurrentIndex < 0 ? null : levels[CurrentIndex].name;
        public static string currentGroupName => CurrentIndex < 0 ? null : levels[CurrentIndex].group;
        public static bool HasNext() => CurrentIndex >= 0 && CurrentIndex + 1 < levels.Count;
        public static string GetNextLevelName() => HasNext() ? levels[CurrentIndex + 1].name : null;
        public static void LoadLevelByName(string levelName) => SceneManager.LoadScene(levels.Find(l => l.name == levelName).scene);
        public static void ReloadCurrent() => SceneManager.LoadScene(levels[CurrentIndex].scene);
    }
}
