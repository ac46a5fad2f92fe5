// Stand-in for UnityEngine.SceneManagement (Unity engine, not rebuilt). Scenes are not files here: the
// host (the Player, a test) fills a table of scenes by their path in the project, each with the code
// that creates its root objects; a scene's name is the file name of its path. LoadScene takes effect at the start of the next frame, as in Unity: what is not
// DontDestroyOnLoad is destroyed, the scene's roots are created and sceneLoaded is raised.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal string m_name;

        public string name { get { return m_name; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (go.transform.parent == null && !go.m_dontDestroyOnLoad)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_table = new List<KeyValuePair<string, Action>>();
        static Scene s_active;
        static string s_pending;
        static LoadSceneMode s_pendingMode;
        static AsyncOperation s_pendingOperation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return s_table.Count; } }

        public static Scene GetActiveScene() { return s_active; }

        // Host: a scene of the build, in build order, by its path (e.g. "Assets/Scenes/Boot.unity"), and
        // what it holds.
        public static void AddToBuild(string path, Action createRoots)
        {
            s_table.RemoveAll(p => p.Key == path);
            s_table.Add(new KeyValuePair<string, Action>(path, createRoots));
        }

        internal static string PathOf(int buildIndex) { return s_table[buildIndex].Key; }

        static int IndexOf(string sceneName)
        {
            return s_table.FindIndex(p => p.Key == sceneName || System.IO.Path.GetFileNameWithoutExtension(p.Key) == sceneName);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(s_table[sceneBuildIndex].Key, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (IndexOf(sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_pending = sceneName;
            s_pendingMode = mode;
            s_pendingOperation = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (s_pending == null)
            {
                return;
            }
            string name = s_pending;
            AsyncOperation operation = s_pendingOperation;
            s_pending = null;
            if (s_pendingMode == LoadSceneMode.Single)
            {
                foreach (GameObject root in s_active.GetRootGameObjects())
                {
                    Object.DestroyImmediate(root);
                }
            }
            int index = IndexOf(name);
            s_active = new Scene { m_name = System.IO.Path.GetFileNameWithoutExtension(s_table[index].Key) };
            s_table[index].Value?.Invoke();
            sceneLoaded?.Invoke(s_active, s_pendingMode);
            operation.Complete();
        }

        internal static void Reset()
        {
            s_active = default(Scene);
            s_pending = null;
            sceneLoaded = null;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) { return SceneManager.PathOf(buildIndex); }
    }
}
