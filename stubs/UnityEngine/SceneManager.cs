// Stand-in for the engine's scene management (no engine is served here): one active scene whose
// roots are the live objects without a parent; LoadScene rebuilds a scene the host registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => Engine.objects.Where(go => go.transform.parent == null && !go.dontDestroyOnLoad).ToArray();
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string activeName = "Main";

        public static Scene GetActiveScene() => new Scene { name = activeName };

        /// <summary>
        /// Stand-in only: the host tells how a scene of that name is built.
        /// </summary>
        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>
        /// Takes effect at the end of the frame, as in the engine.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            }
            Engine.pendingScene = sceneName;
        }

        internal static void Build(string sceneName)
        {
            activeName = sceneName;
            builders[sceneName]();
        }
    }
}
