// Stand-in of the Unity engine's scene loading. Scene files are not written: a start program
// registers, for each build index, a name and the code that builds the scene's root objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Raised once a scene has been loaded and its objects have come alive.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        private static readonly Dictionary<int, (string name, Action build)> table = new Dictionary<int, (string, Action)>();
        private static Scene active = new Scene { name = "", buildIndex = -1 };
        private static SceneLoad pending;

        static SceneManager() { Player.OnFrame(LoadPending); }

        /// <summary>The start's scene table: what the scene at that build index holds.</summary>
        public static void Register(int buildIndex, string name, Action build) { table[buildIndex] = (name, build); }

        public static Scene GetActiveScene() { return active; }

        public static int IndexOf(string name)
        {
            foreach (var row in table) if (row.Value.name == name) return row.Key;
            throw new ArgumentException("Scene '" + name + "' is not in the scene table");
        }

        /// <summary>Loads at the start of the next frame, as the engine does.</summary>
        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!table.ContainsKey(sceneBuildIndex)) throw new ArgumentException("Scene with build index " + sceneBuildIndex + " is not in the scene table");
            var op = new SceneLoad(sceneBuildIndex);
            pending = op;
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName)); }

        /// <summary>Progress stops at 0.9 until activation is allowed, as in the engine.</summary>
        private sealed class SceneLoad : AsyncOperation
        {
            public readonly int index;
            public bool loaded;
            public SceneLoad(int index)
            {
                this.index = index;
                int queuedAt = Player.FrameCount;
                done = () => loaded;
                progressOf = () => loaded ? 1f : Player.FrameCount > queuedAt ? 0.9f : 0f;
            }
        }

        private static void LoadPending()
        {
            if (pending == null || !pending.allowSceneActivation) return;
            SceneLoad op = pending;
            pending = null;
            Load(op.index);
            op.loaded = true;
        }

        /// <summary>Destroys every root that is not kept across scenes and builds the scene from the table.</summary>
        public static void Load(int index)
        {
            Player.ClearScene();
            active = new Scene { name = table[index].name, buildIndex = index };
            var before = new HashSet<GameObject>(Player.Roots);
            using (Player.Building())
                table[index].build();
            foreach (GameObject root in Player.Roots.Where(r => !before.Contains(r)))
                Player.Activate(root);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
