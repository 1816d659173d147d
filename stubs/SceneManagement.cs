// A plain stand-in for Unity's UnityEngine.SceneManagement: one scene at a time, loaded at the start of
// the next frame; the host answers sceneLoaded by building the level. Scene assets and additive
// loading are left out.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        static string pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => active;

        /// <summary>The old scene's objects get OnDisable and are dropped, then the new one is built.</summary>
        internal static void LoadPending()
        {
            if (pending == null) { return; }
            PlayerLoop.Clear();
            active = new Scene { name = pending };
            pending = null;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
