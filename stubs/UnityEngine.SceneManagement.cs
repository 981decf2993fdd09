// Stand-in for Unity's scene manager (UnityEngine.SceneManagement). There are no scene files: the
// host registers each scene, in build order, as a function that builds its objects. A load takes
// effect at the start of the next frame; a single load first destroys every loaded object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        static readonly List<(int index, LoadSceneMode mode)> s_Pending = new List<(int, LoadSceneMode)>();
        static string s_Active;

        /// <summary>The host's registration of the next scene in build order.</summary>
        public static void AddScene(string name, Action build) => s_Scenes.Add((name, build));

        public static bool loadPending => s_Pending.Count > 0;

        public static Scene GetActiveScene() => new Scene { name = s_Active };

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = s_Scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) Debug.Log($"Scene '{sceneName}' couldn't be loaded: it is not in the build");
            else LoadScene(index, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            s_Pending.Add((sceneBuildIndex, mode));

        /// <summary>Builds each pending scene, then wakes its objects, so the build's fields are set.</summary>
        internal static void LoadPending()
        {
            var loads = s_Pending.ToList();
            s_Pending.Clear();
            foreach (var (index, mode) in loads)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Engine.objects.ToList()) Object.Destroy(go);
                    s_Active = s_Scenes[index].name;
                }
                int first = Engine.objects.Count;
                Engine.loading = true;
                try
                {
                    s_Scenes[index].build();
                }
                finally
                {
                    Engine.loading = false;
                }
                foreach (GameObject go in Engine.objects.Skip(first).Where(g => g.transform.parent == null && g.activeSelf).ToList())
                    Engine.Activate(go);
            }
        }

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Active = null;
        }
    }
}
