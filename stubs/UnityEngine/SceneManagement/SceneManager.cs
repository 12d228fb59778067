// Stand-in for UnityEngine.SceneManagement.SceneManager: the engine cannot run here. Scenes are built
// by builders the host registers by name. A single load destroys every object not kept by
// DontDestroyOnLoad; loads run at the start of the next frame (async ones a frame later), and
// sceneLoaded is raised once the new objects are awake and enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation, int frame)> pending = new List<(string, LoadSceneMode, AsyncOperation, int)>();
        private static readonly List<Scene> loaded = new List<Scene>();
        private static Scene active;
        private static Scene building;
        private static int nextHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static Scene DontDestroyScene { get; } = new Scene("DontDestroyOnLoad", -1);

        internal static Scene SceneForNewObjects => building.IsValid() ? building : active;

        /// <summary>
        /// Host side: says which objects make up the scene of that name.
        /// </summary>
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add((sceneName, mode, null, Time.frameCount + 1));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // An unknown scene name still gets an AsyncOperation here, which is marked done when
            // its frame comes, whereas Unity logs an error and returns null at once.
            var operation = new AsyncOperation();
            pending.Add((sceneName, mode, operation, Time.frameCount + 2));
            return operation;
        }

        public static Scene GetActiveScene() => active;

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene))
            {
                return false;
            }
            active = scene;
            return true;
        }

        internal static bool IsLoaded(Scene scene) => loaded.Contains(scene);

        internal static void Reset()
        {
            pending.Clear();
            loaded.Clear();
            sceneLoaded = null;
            active = building = default;
        }

        /// <summary>
        /// Runs the loads whose frame has come.
        /// </summary>
        internal static void LoadPending()
        {
            foreach (var load in pending.Where(p => p.frame <= Time.frameCount).ToList())
            {
                pending.Remove(load);
                Load(load.name, load.mode);
                if (load.operation != null)
                {
                    load.operation.isDone = true;
                }
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Loop.Objects.Where(go => go.transform.parent == null && go.scene != DontDestroyScene).ToList())
                {
                    Loop.DestroyNow(go);
                }
                loaded.Clear();
            }
            var scene = new Scene(sceneName, nextHandle++);
            loaded.Add(scene);
            if (!active.IsValid() || mode == LoadSceneMode.Single)
            {
                active = scene;
            }
            building = scene;
            try
            {
                Loop.Build(build);
            }
            finally
            {
                building = default;
            }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
