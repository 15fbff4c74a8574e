// Stand-in for the engine's SceneManager: records the active scene, unloads the old scene's objects, raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public string name
        {
            get { return IsValid() ? SceneManager.scenes[handle].name : null; }
        }

        public string path
        {
            get { return IsValid() ? SceneManager.scenes[handle].path : null; }
        }

        public int buildIndex
        {
            get { return IsValid() ? SceneManager.scenes[handle].buildIndex : -1; }
        }

        public bool IsValid()
        {
            // Records are never removed, so a scene replaced by a Single load still counts as
            // valid here, while Unity reports an unloaded scene as invalid.
            return handle > 0 && handle < SceneManager.scenes.Count;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in GameObject.live)
            {
                if (!go.destroyed && go.sceneHandle == handle && go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        internal struct SceneRecord
        {
            public string name;
            public string path;
            public int buildIndex;
        }

        // Handle 0 is no scene, 1 holds the kept (DontDestroyOnLoad) objects, 2 is the start scene.
        internal static readonly List<SceneRecord> scenes = new List<SceneRecord>();
        internal const int dontDestroyOnLoadHandle = 1;
        internal static int activeHandle;
        private static readonly List<string> buildOrder = new List<string>();
        private static readonly List<(string, LoadSceneMode)> pending = new List<(string, LoadSceneMode)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Reset();
        }

        public static Scene GetActiveScene()
        {
            return new Scene(activeHandle);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildOrder.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadScene(buildOrder[sceneBuildIndex], LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.SetSceneInTree(scene.handle);
        }

        // Takes effect at the end of the current frame, or at once outside the frame loop.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Player.inFrame)
            {
                pending.Add((sceneName, mode));
            }
            else
            {
                Load(sceneName, mode);
            }
        }

        internal static void RunPendingLoads()
        {
            (string, LoadSceneMode)[] loads = pending.ToArray();
            pending.Clear();
            foreach ((string, LoadSceneMode) load in loads)
            {
                Load(load.Item1, load.Item2);
            }
        }

        private static void Load(string path, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.live.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null && go.sceneHandle != dontDestroyOnLoadHandle)
                    {
                        go.DestroyTree();
                    }
                }
            }
            // Unity refuses a scene that is not in the build settings and logs an error, but here
            // an unknown name is appended to the build order and loaded anyway.
            int index = buildOrder.IndexOf(path);
            if (index < 0)
            {
                index = buildOrder.Count;
                buildOrder.Add(path);
            }
            // No objects are created for the new scene, unlike Unity, which instantiates the
            // scene's contents.
            scenes.Add(new SceneRecord { name = path.Substring(path.LastIndexOf('/') + 1), path = path, buildIndex = index });
            Scene scene = new Scene(scenes.Count - 1);
            if (mode == LoadSceneMode.Single)
            {
                activeHandle = scene.handle;
                Time.LevelLoaded();
            }
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers != null)
            {
                try
                {
                    handlers(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            scenes.Clear();
            scenes.Add(new SceneRecord { name = null, path = null, buildIndex = -1 });
            scenes.Add(new SceneRecord { name = "DontDestroyOnLoad", path = "", buildIndex = -1 });
            scenes.Add(new SceneRecord { name = "", path = "", buildIndex = 0 });
            activeHandle = 2;
            buildOrder.Clear();
            buildOrder.Add("");
            pending.Clear();
            sceneLoaded = null;
        }
    }
}
