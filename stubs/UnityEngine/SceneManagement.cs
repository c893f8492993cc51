// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Not Unity: there are no
// scene files; the host names each scene by build index and gives it a builder that makes its
// objects in code.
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

    public static class SceneManager
    {
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };

        public static Scene GetActiveScene() => active;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => World.pendingScene = Lookup(sceneBuildIndex);
        public static void LoadScene(string sceneName)
        {
            var entry = scenes.FirstOrDefault(s => s.Value.name == sceneName);
            if (entry.Value.name == null) throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            World.pendingScene = Lookup(entry.Key);
        }

        static Scene Lookup(int index)
        {
            if (!scenes.TryGetValue(index, out var s)) throw new ArgumentException("Scene with build index " + index + " is not in the build");
            return new Scene { name = s.name, buildIndex = index };
        }

        /// <summary>Destroys what is not kept across loads, then builds the new scene.</summary>
        internal static void LoadNow(Scene scene)
        {
            World.Clear(false);
            active = scene;
            World.Build(scenes[scene.buildIndex].build);
            World.ProcessDestroys();
        }

        internal static void Reset()
        {
            scenes.Clear();
            active = new Scene { name = "", buildIndex = -1 };
        }

        internal static Scene Find(string name) => Lookup(scenes.First(s => s.Value.name == name).Key);
        internal static Scene Find(int index) => Lookup(index);
    }
}
