// Stand-in for Unity's SceneManager: LoadScene destroys the objects not kept with DontDestroyOnLoad,
// makes that scene active and raises sceneLoaded, at the end of the frame (at once outside a frame).
// Scene contents are not written: a test builds the objects that the scene would hold.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => handle < 0 ? "DontDestroyOnLoad" : SceneManager.NameOf(handle);
        public int buildIndex => handle < 0 ? -1 : SceneManager.buildScenes.IndexOf(name);
    }

    public static class SceneManager
    {
        /// <summary>Stub-only: the scenes of the build settings, by index; a scene loaded by a name
        /// not listed is added at the end.</summary>
        public static readonly List<string> buildScenes = new List<string>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string> { [0] = "" };
        static string pending;
        static int nextHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static string NameOf(int handle) => names.TryGetValue(handle, out var n) ? n : "";

        internal static void Reset()
        {
            buildScenes.Clear(); names.Clear(); names[0] = ""; pending = null; nextHandle = 1;
        }

        public static Scene GetActiveScene() => new Scene(Engine.activeSceneHandle);

        public static void LoadScene(string sceneName)
        {
            if (!buildScenes.Contains(sceneName)) buildScenes.Add(sceneName);
            pending = sceneName;
            if (!Engine.inFrame) FinishLoad();
        }

        public static void LoadScene(int sceneBuildIndex) =>
            LoadScene(sceneBuildIndex < buildScenes.Count ? buildScenes[sceneBuildIndex] : "Scene " + sceneBuildIndex);

        internal static void FinishLoad()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            bool wasInFrame = Engine.inFrame;
            Engine.inFrame = true;
            foreach (var go in Engine.objects.ToList())
                if (!go.destroyed && !go.keptOnLoad && !go.isPrefab && go.transform.parentT == null) Engine.DestroyNow(go);
            int handle = nextHandle++;
            names[handle] = sceneName;
            Engine.activeSceneHandle = handle;
            Engine.inFrame = wasInFrame;
            Debug.Log("Scene loaded: " + sceneName);
            sceneLoaded?.Invoke(new Scene(handle), LoadSceneMode.Single);
        }
    }
}
