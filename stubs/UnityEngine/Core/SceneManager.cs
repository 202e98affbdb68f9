// Stand-in for Unity's SceneManager: scenes are built by functions the host registered (the engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes pair a name with a build callback; loading destroys root objects not flagged
    /// assetRoot or keepOnLoad, then builds with Lifecycle suspended.
    /// </summary>
    public struct Scene
    {
        internal Action build;

        internal Scene(string name, Action build)
        {
            this.name = name;
            this.build = build;
        }

        public string name { get; private set; }
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> scenes = new List<Scene>();
        private static Scene active = new Scene("", null);
        private static string pendingName;
        private static AsyncOperation pending;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// Loads during the call, unlike Unity's LoadScene, which completes in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (GameObject go in Lifecycle.objects.ToArray())
            {
                if (go.transform.parent == null && !go.assetRoot && !go.keepOnLoad)
                {
                    Object.Destroy(go);
                }
            }
            active = scenes[index];
            Lifecycle.Suspend();
            active.build();
            Lifecycle.Resume();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingName = sceneName;
            pending = new AsyncOperation();
            return pending;
        }

        // An asynchronous load completes at the start of the next frame.
        internal static void CompletePendingLoad()
        {
            if (pending == null)
            {
                return;
            }
            AsyncOperation operation = pending;
            pending = null;
            LoadScene(pendingName);
            operation.isDone = true;
        }

        internal static void Clear()
        {
            scenes.Clear();
            active = new Scene("", null);
            pending = null;
        }
    }
}
