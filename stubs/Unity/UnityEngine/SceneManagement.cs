// Stand-in (plain) for Unity's engine, which can't run here: scenes. Scene files are not written;
// the host (the stand-in player or a test) registers a builder for each scene name, and loading
// the scene runs it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal readonly SceneRecord Record;

        internal Scene(SceneRecord record)
        {
            Record = record;
        }

        public string name => Record?.Name;

        public bool isLoaded => Record != null && Record.IsLoaded;

        public GameObject[] GetRootGameObjects() => Record.Roots.ToArray();
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly List<(string Name, LoadSceneMode Mode, AsyncOperation Operation)> Loads = new List<(string, LoadSceneMode, AsyncOperation)>();

        /// <summary>
        /// Stand-in only: registers the builder that creates a scene's objects when it loads.
        /// </summary>
        public static void Register(string sceneName, Action build)
        {
            Builders[sceneName] = build;
        }

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// The scene loads at the start of the next frame.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var operation = new AsyncOperation();
            Loads.Add((sceneName, mode, operation));
            return operation;
        }

        /// <summary>
        /// Destroys the scene's objects and removes it.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var record = SceneRecord.Loaded.FirstOrDefault(s => s.Name == sceneName);
            if (record == null)
            {
                Debug.LogError($"Scene to unload is invalid: {sceneName}");
                return null;
            }
            record.Unload();
            return new AsyncOperation { isDone = true };
        }

        public static Scene GetSceneByName(string name) => new Scene(SceneRecord.Loaded.FirstOrDefault(s => s.Name == name));

        public static int sceneCount => SceneRecord.Loaded.Count;

        public static Scene GetSceneAt(int index) => new Scene(SceneRecord.Loaded[index]);

        internal static void ResetLoads()
        {
            Loads.Clear();
        }

        internal static void ProcessLoads()
        {
            var loads = Loads.ToList();
            Loads.Clear();
            foreach (var (name, mode, operation) in loads)
            {
                Load(name, mode);
                operation.isDone = true;
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in SceneRecord.Loaded.ToList())
                {
                    old.Unload();
                }
            }
            var record = new SceneRecord(sceneName);
            SceneRecord.Building = record;
            try
            {
                Builders[sceneName]();
            }
            finally
            {
                SceneRecord.Building = null;
            }
            record.IsLoaded = true;
            SceneRecord.Loaded.Add(record);
            if (mode == LoadSceneMode.Single || SceneRecord.Active == null)
            {
                SceneRecord.Active = record;
            }
            foreach (var root in record.Roots.ToList())
            {
                Engine.RefreshActive(root);
            }
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The engine's record of a scene: its root objects and whether it is loaded (objects of a
    /// scene that is not loaded, such as prefab assets, get no lifecycle calls).
    /// </summary>
    internal sealed class SceneRecord
    {
        public readonly string Name;
        public readonly List<GameObject> Roots = new List<GameObject>();
        public bool IsLoaded;

        public SceneRecord(string name)
        {
            Name = name;
        }

        static SceneRecord()
        {
            Reset();
        }

        public static readonly List<SceneRecord> Loaded = new List<SceneRecord>();
        public static SceneRecord DontDestroy;
        public static SceneRecord Assets;
        public static SceneRecord Active;
        public static SceneRecord Building;
        public static SceneRecord Untitled;

        /// <summary>
        /// Where new objects go: the scene being built, else the active scene.
        /// </summary>
        public static SceneRecord Creation => Building ?? Active ?? Untitled;

        public static void Reset()
        {
            Loaded.Clear();
            DontDestroy = new SceneRecord("DontDestroyOnLoad") { IsLoaded = true };
            Assets = new SceneRecord("Assets");
            Untitled = new SceneRecord("Untitled") { IsLoaded = true };
            Loaded.Add(Untitled);
            Active = Untitled;
            Building = null;
        }

        public void Unload()
        {
            foreach (var root in Roots.ToList())
            {
                Engine.DestroyNow(root);
            }
            IsLoaded = false;
            Loaded.Remove(this);
            if (Active == this)
            {
                Active = Loaded.FirstOrDefault();
            }
        }

        /// <summary>
        /// Every object of the loaded scenes (and DontDestroyOnLoad), depth first in hierarchy
        /// order.
        /// </summary>
        public static IEnumerable<GameObject> AllLoadedObjects()
        {
            foreach (var scene in Loaded.Concat(new[] { DontDestroy }).ToList())
            {
                foreach (var root in scene.Roots.ToList())
                {
                    foreach (var go in Walk(root))
                    {
                        yield return go;
                    }
                }
            }
        }

        public static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.Children.ToList())
            {
                foreach (var descendant in Walk(child.gameObject))
                {
                    yield return descendant;
                }
            }
        }
    }
}
