// Stand-in for UnityEngine.SceneManagement (Unity engine scenes; no Unity or scene files here).
// A build-index scene's content is made by code that the host registers for its index (AddBuildScene).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int sceneHandle;

        internal Scene(int handle) { sceneHandle = handle; }

        private SceneManager.SceneData Data => SceneManager.Data(sceneHandle);

        public int handle => sceneHandle;
        public string name => Data?.Name;
        /// <summary>
        /// This path is built from a fixed Assets/Scenes folder and the name, while Unity gives the
        /// scene file's real project path.
        /// </summary>
        public string path => Data == null ? "" : SceneManager.ScenePath(Data.Name);
        public int buildIndex => Data?.BuildIndex ?? -1;
        public bool isLoaded => Data != null && Data.Loaded;

        public bool IsValid() => Data != null && Data.Loaded;

        /// <summary>
        /// No loaded check is made here, unlike Unity, which throws an ArgumentException for a
        /// scene that is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            int h = sceneHandle;
            return EngineLoop.LiveGameObjects.Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }

        public bool Equals(Scene other) => sceneHandle == other.sceneHandle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => sceneHandle;
        public static bool operator ==(Scene a, Scene b) => a.sceneHandle == b.sceneHandle;
        public static bool operator !=(Scene a, Scene b) => a.sceneHandle != b.sceneHandle;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public int BuildIndex;
            public string Name;
            public bool Loaded;
        }

        private sealed class Operation
        {
            public bool Load;
            public int BuildIndex;
            public int Handle;
            public LoadSceneMode Mode;
            public AsyncOperation Async;
            public int Frame;
        }

        private static readonly SortedDictionary<int, (string name, Action build)> buildScenes = new SortedDictionary<int, (string, Action)>();
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly Dictionary<int, SceneData> all = new Dictionary<int, SceneData>();
        private static readonly List<Operation> operations = new List<Operation>();
        private static SceneData dontDestroyOnLoad;
        private static int activeHandle;
        private static int buildingHandle;
        private static int nextHandle = 2;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Not Unity API: registers the code that builds the scene of a build index (the host's part).</summary>
        public static void AddBuildScene(int buildIndex, string name, Action build) => buildScenes[buildIndex] = (name, build);

        internal static SceneData Data(int handle) => all.TryGetValue(handle, out SceneData data) ? data : null;

        private static SceneData Add(int buildIndex, string name)
        {
            var data = new SceneData { Handle = nextHandle++, BuildIndex = buildIndex, Name = name, Loaded = true };
            all[data.Handle] = data;
            loaded.Add(data);
            return data;
        }

        internal static int DontDestroyOnLoadHandle
        {
            get
            {
                if (dontDestroyOnLoad == null) all[1] = dontDestroyOnLoad = new SceneData { Handle = 1, BuildIndex = -1, Name = "DontDestroyOnLoad", Loaded = true };
                return dontDestroyOnLoad.Handle;
            }
        }

        /// <summary>New objects belong to the scene being built, else to the active scene (an untitled one when none is loaded).</summary>
        internal static int HandleForNewObject()
        {
            if (buildingHandle != 0) return buildingHandle;
            if (Data(activeHandle)?.Loaded != true) activeHandle = Add(-1, "").Handle;
            return activeHandle;
        }

        public static int sceneCount => loaded.Count;

        public static int sceneCountInBuildSettings => buildScenes.Count;

        public static Scene GetActiveScene() => new Scene(activeHandle);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == DontDestroyOnLoadHandle) return false;
            activeHandle = scene.handle;
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(loaded[index].Handle);

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(loaded.FirstOrDefault(s => s.BuildIndex == buildIndex)?.Handle ?? 0);

        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.Name == name)?.Handle ?? 0);

        private static int IndexOf(string sceneName)
        {
            foreach (var pair in buildScenes)
                if (pair.Value.name == sceneName || sceneName.EndsWith("/" + pair.Value.name + ".unity")) return pair.Key;
            return -1;
        }

        /// <summary>As in the engine, the load completes at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneBuildIndex, mode);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(IndexOf(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(IndexOf(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!buildScenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new Operation { Load = true, BuildIndex = sceneBuildIndex, Mode = mode, Async = new AsyncOperation(), Frame = Time.frameCount };
            operations.Add(op);
            return op.Async;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || loaded.Count <= 1) return null;
            var op = new Operation { Load = false, Handle = scene.handle, Async = new AsyncOperation(), Frame = Time.frameCount };
            operations.Add(op);
            return op.Async;
        }

        /// <summary>Runs at the start of each frame: scene operations complete in order; a load held by allowSceneActivation holds those behind it.</summary>
        internal static void ProcessOperations()
        {
            while (operations.Count > 0)
            {
                Operation op = operations[0];
                if (op.Frame >= Time.frameCount) return;
                if (op.Load)
                {
                    // Progress jumps straight to 0.9 once the request's frame has passed, while in
                    // Unity it rises step by step as the scene loads.
                    op.Async.progress = 0.9f;
                    if (!op.Async.allowSceneActivation) return;
                    operations.RemoveAt(0);
                    Scene scene = Load(op.BuildIndex, op.Mode);
                    op.Async.Complete();
                    Raise(sceneLoaded, h => ((UnityAction<Scene, LoadSceneMode>)h)(scene, op.Mode));
                }
                else
                {
                    operations.RemoveAt(0);
                    Unload(op.Handle);
                    op.Async.Complete();
                }
            }
        }

        private static Scene Load(int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in loaded.ToArray()) Unload(s.Handle);
            SceneData data = Add(buildIndex, buildScenes[buildIndex].name);
            if (mode == LoadSceneMode.Single || activeHandle == 0) SetActiveScene(new Scene(data.Handle));
            EngineLoop.BeginLoad();
            buildingHandle = data.Handle;
            try
            {
                buildScenes[buildIndex].build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                buildingHandle = 0;
                EngineLoop.EndLoad();
            }
            return new Scene(data.Handle);
        }

        private static void Unload(int handle)
        {
            SceneData data = Data(handle);
            if (data == null || !data.Loaded || data == dontDestroyOnLoad) return;
            var scene = new Scene(handle);
            foreach (GameObject root in scene.GetRootGameObjects()) EngineLoop.DestroyNow(root);
            data.Loaded = false;
            loaded.Remove(data);
            if (activeHandle == handle)
            {
                activeHandle = 0;
                if (loaded.Count > 0) SetActiveScene(new Scene(loaded[0].Handle));
            }
            Raise(sceneUnloaded, h => ((UnityAction<Scene>)h)(scene));
        }

        /// <summary>Calls each handler in turn; an exception is logged and the others still run, as in the engine.</summary>
        private static void Raise(Delegate handlers, Action<Delegate> call)
        {
            if (handlers == null) return;
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            loaded.Clear();
            all.Clear();
            operations.Clear();
            buildScenes.Clear();
            dontDestroyOnLoad = null;
            activeHandle = buildingHandle = 0;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        internal static string ScenePath(string name) => "Assets/Scenes/" + name + ".unity";

        internal static string BuildScenePath(int buildIndex) => buildScenes.TryGetValue(buildIndex, out var scene) ? ScenePath(scene.name) : "";
    }

    public static class SceneUtility
    {
        /// <summary>The build scene's path, as Scene.path gives it; empty when the index is not in the build.</summary>
        public static string GetScenePathByBuildIndex(int buildIndex) => SceneManager.BuildScenePath(buildIndex);
    }
}
