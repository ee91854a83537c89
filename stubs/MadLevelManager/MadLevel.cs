// Stand-in for Mad Level Manager's level API (MadLevelManager.MadLevel): without its level
// configuration, a level is the scene of the same name.
using UnityEngine.SceneManagement;

namespace MadLevelManager
{
    public static class MadLevel
    {
        public static string currentLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevelByName(string levelName) => SceneManager.LoadScene(levelName);
    }
}
