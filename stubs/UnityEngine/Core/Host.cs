// Stand-in for the Unity player: the host registers scenes, prefabs and resources and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static Action<string> Log = Console.WriteLine;
        // What an SDK reports back after the call that caused it: run at the start of the next frame.
        internal static readonly List<Action> later = new List<Action>();

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.scenes.Add(new Scene(name, build));
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.assetRoot = true;
            return go;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.assets[path] = asset;
        }

        public static void Frame(float dt)
        {
            SceneManager.CompletePendingLoad();
            Time.BeginFrame(dt);
            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action action in due)
            {
                action();
            }
            foreach (MonoBehaviour mb in Lifecycle.behaviours.ToArray())
            {
                if (!mb.started && Runs(mb, false))
                {
                    mb.started = true;
                    // Unity tells each behaviour that the game runs (not paused) once it is awake.
                    Messages.Call(mb, "OnApplicationPause", false);
                    IEnumerator routine = Messages.Call(mb, "Start", null) as IEnumerator;
                    if (routine != null && Runs(mb, false))
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            while (Time.BeginFixedStep())
            {
                Send("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.EndFixedStep();
            }
            Send("Update");
            Coroutines.Run();
            Animator.StepAll(Time.deltaTime);
            ParticleSystem.StepAll(Time.deltaTime);
            Send("LateUpdate");
            foreach (Camera camera in Camera.allCameras)
            {
                camera.Render();
            }
            Input.Clear();
        }

        public static void Pause(bool paused)
        {
            if (paused)
            {
                Send("OnApplicationFocus", false);
                Send("OnApplicationPause", true);
            }
            else
            {
                Send("OnApplicationPause", false);
                Send("OnApplicationFocus", true);
            }
        }

        public static void Reset()
        {
            Send("OnApplicationQuit");
            PlayerPrefs.Save();
            foreach (GameObject go in Lifecycle.objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Object.Destroy(go);
                }
            }
            Lifecycle.objects.Clear();
            Lifecycle.behaviours.Clear();
            Coroutines.all.Clear();
            later.Clear();
            SceneManager.Clear();
            Resources.assets.Clear();
            Time.Clear();
            Input.Clear();
            PlayerPrefs.Load();
        }

        private static bool Runs(MonoBehaviour mb, bool mustHaveStarted)
        {
            return mb.live && !mb.destroyed && (mb.started || !mustHaveStarted) && mb.isActiveAndEnabled;
        }

        private static void Send(string message, object value = null)
        {
            foreach (MonoBehaviour mb in Lifecycle.behaviours.ToArray())
            {
                if (Runs(mb, message != "OnApplicationPause" && message != "OnApplicationFocus" && message != "OnApplicationQuit"))
                {
                    Messages.Call(mb, message, value);
                }
            }
        }
    }
}
