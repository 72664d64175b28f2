// Stand-in for UnityEngine.SceneManagement (Unity engine). The build scene list is
// Assets/BuildScenes.txt (one scene path a line). Engine scenes are not written: loading
// one gives an empty scene of that name. Loading Single destroys the objects of every
// scene but DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        private static int _nextHandle;
        public readonly int handle = ++_nextHandle;
        public string name, path;
        public bool isLoaded = true;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData Data;
        internal Scene(SceneData data) { Data = data; }
        public string name => Data?.name;
        public bool isLoaded => Data != null && Data.isLoaded;
        public int handle => Data?.handle ?? 0;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects() => Data?.roots.ToArray() ?? new GameObject[0];
        public static bool operator ==(Scene a, Scene b) => a.Data == b.Data;
        public static bool operator !=(Scene a, Scene b) => a.Data != b.Data;
        public bool Equals(Scene other) => Data == other.Data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static SceneData ActiveSceneData;
        internal static SceneData DontDestroyScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static IEnumerable<SceneData> LiveScenes => Loaded.Concat(new[] { DontDestroyScene }).Where(s => s != null);

        internal static string[] BuildScenes
        {
            get
            {
                var file = Path.Combine(Application.dataPath, "BuildScenes.txt");
                return File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray()
                    : new string[0];
            }
        }

        /// <summary>Empties the scene list and opens the first build scene (or "Main").</summary>
        internal static void Reset()
        {
            Loaded.Clear();
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", path = "" };
            var first = BuildScenes.FirstOrDefault();
            ActiveSceneData = new SceneData { name = first != null ? Path.GetFileNameWithoutExtension(first) : "Main", path = first ?? "" };
            Loaded.Add(ActiveSceneData);
        }

        public static int sceneCount => Loaded.Count;
        public static int sceneCountInBuildSettings => BuildScenes.Length;
        public static Scene GetActiveScene() => new Scene(ActiveSceneData);
        public static Scene GetSceneAt(int index) => new Scene(Loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(Loaded.FirstOrDefault(s => s.name == name || s.path == name));

        private static SceneData Resolve(string nameOrPath)
        {
            var scenes = BuildScenes;
            var buildIndex = Array.FindIndex(scenes, p => p == nameOrPath || Path.GetFileNameWithoutExtension(p) == nameOrPath);
            if (buildIndex < 0) throw new ArgumentException($"Scene '{nameOrPath}' couldn't be loaded because it has not been added to the build settings");
            return new SceneData { name = Path.GetFileNameWithoutExtension(scenes[buildIndex]), path = scenes[buildIndex] };
        }

        private static void Open(SceneData data, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in Loaded.ToList())
                {
                    foreach (var root in old.roots.ToList()) root.DestroyNow();
                    old.isLoaded = false;
                    Loaded.Remove(old);
                }
                ActiveSceneData = data;
            }
            Loaded.Add(data);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Open(Resolve(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var data = Resolve(sceneName);
            var op = new AsyncOperation();
            EngineLoop.Post(() => { Open(data, mode); op.Complete(); });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded) return null;
            var op = new AsyncOperation();
            EngineLoop.Post(() =>
            {
                foreach (var root in scene.Data.roots.ToList()) root.DestroyNow();
                scene.Data.isLoaded = false;
                Loaded.Remove(scene.Data);
                if (ActiveSceneData == scene.Data) ActiveSceneData = Loaded.FirstOrDefault();
                op.Complete();
            });
            return op;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            var scenes = SceneManager.BuildScenes;
            return buildIndex >= 0 && buildIndex < scenes.Length ? scenes[buildIndex] : "";
        }
    }
}
