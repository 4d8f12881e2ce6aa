// Stand-in for the Unity engine's scene loading: the host registers a builder for each scene (by
// build index and name); a load, at the end of the frame, removes every object not kept by
// DontDestroyOnLoad and runs the builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        /// <summary>The root objects, inactive ones too (those kept by DontDestroyOnLoad among them).</summary>
        public GameObject[] GetRootGameObjects()
        {
            return Engine.objects.Where(o => !o.destroyed && o.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static Scene active;
        static int pending = -1;

        /// <summary>Host: adds a scene; its build index is the order of registration.</summary>
        public static void Register(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= scenes.Count) throw new ArgumentException("Scene " + buildIndex + " is not in the build");
            pending = buildIndex;
        }

        public static void LoadScene(string name)
        {
            LoadScene(scenes.FindIndex(s => s.Key == name));
        }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            active = new Scene { name = scenes[index].Key };
            Engine.Rebuild(scenes[index].Value);
        }

        internal static void ResetStandIn()
        {
            scenes.Clear();
            active = default(Scene);
            pending = -1;
        }
    }
}
