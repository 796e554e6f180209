// Stands in for the Unity engine's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode).
// A plain stand-in written for the game's scripts; not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal string sceneName;

        public string name => sceneName ?? "";

        /// The scene's root objects in creation order (not those kept by DontDestroyOnLoad).
        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject g in SceneManager.Roots())
            {
                if (!Engine.dontDestroy.Contains(g)) list.Add(g);
            }
            return list.ToArray();
        }
    }

    public static class SceneManager
    {
        static Scene active;

        /// Raised when a loaded scene becomes active; the host builds the scene's objects here.
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// Takes effect at the end of the current frame (Engine.Step).
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => active;

        internal static List<GameObject> Roots()
        {
            var list = new List<GameObject>();
            foreach (GameObject g in Engine.objects)
            {
                if (!g.destroyed && !g.asset && g.tr.parentT is null) list.Add(g);
            }
            return list;
        }

        internal static void SetActive(string sceneName)
        {
            active = new Scene { sceneName = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene();
            sceneLoaded = null;
        }
    }
}
