// Stand-in for the Unity engine: the frame loop (Host, not a Unity API), time, input, logging, screen and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary> Plays the engine's part: a host program or a test runs the frames. </summary>
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();

        /// <summary> Exceptions thrown by game code during frames, logged as Unity does. </summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal class Invocation
        {
            public string Method;
            public float Due;
            public float Rate;
        }

        /// <summary> One frame: scene load, Start, physics and triggers, due invokes, Update, then pending destroys. </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            SceneManager.LoadPending();
            foreach (MonoBehaviour m in Behaviours(true).Where(b => !b.Started).ToArray())
            {
                m.Started = true;
                Run(m, "Start");
            }
            Physics.Step(deltaTime);
            foreach (MonoBehaviour m in Behaviours(false))
            {
                foreach (Invocation i in m.Invokes.ToArray())
                {
                    while (i.Due <= Time.time && m.Invokes.Contains(i) && !m.Destroyed)
                    {
                        i.Due += i.Rate > 0 ? i.Rate : deltaTime;
                        Run(m, i.Method);
                    }
                }
            }
            foreach (MonoBehaviour m in Behaviours(true).Where(b => b.Started))
            {
                Run(m, "Update");
            }
            foreach (Object o in PendingDestroy.ToArray())
            {
                Object.DestroyImmediate(o);
            }
            PendingDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary> Runs frames of 1/30 s for the given seconds. </summary>
        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds - 0.001f; t += 1 / 30f)
            {
                Step(1 / 30f);
            }
        }

        /// <summary> Destroys every object and starts time again, for tests. </summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null).ToArray())
            {
                go.DestroyTree();
            }
            Objects.Clear();
            PendingDestroy.Clear();
            Errors.Clear();
            Time.time = 0;
            SceneManager.Reset();
            Physics.Reset();
            Input.SetMouse(false, Vector3.zero);
            Input.EndFrame();
        }

        /// <summary> Live behaviours in creation order; enabledOnly keeps those that are active, awoken and enabled. </summary>
        static IEnumerable<MonoBehaviour> Behaviours(bool enabledOnly)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.Destroyed || (enabledOnly && !go.activeInHierarchy))
                {
                    continue;
                }
                foreach (MonoBehaviour m in go.Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!m.Destroyed && (!enabledOnly || (m.Awoken && m.enabled)))
                    {
                        yield return m;
                    }
                }
            }
        }

        internal static void Run(MonoBehaviour m, string method, params object[] args)
        {
            try
            {
                m.Send(method, args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        static bool _down;
        static bool _wasDown;

        public static Vector3 mousePosition { get; private set; }

        /// <summary> Set by the host (not a Unity API): the mouse or finger state for the next frames. </summary>
        public static void SetMouse(bool down, Vector3 position)
        {
            _down = down;
            mousePosition = position;
        }

        public static bool GetMouseButton(int button) => button == 0 && _down;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down && !_wasDown;

        internal static void EndFrame()
        {
            _wasDown = _down;
        }
    }

    /// <summary> Logs go to standard error, so a host's own output stays readable. </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".blackhole");
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
    }

    public static class SceneManager
    {
        static string _pending;
        static Scene _active = new Scene { name = "game" };

        /// <summary> Raised after a scene is made active; the host builds the scene's objects here. </summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        /// <summary> Loads at the start of the next frame. </summary>
        public static void LoadScene(string sceneName)
        {
            _pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (_pending == null)
            {
                return;
            }
            foreach (GameObject go in Host.Objects.Where(o => o.transform.parent == null && !o.Kept).ToArray())
            {
                go.DestroyTree();
            }
            _active = new Scene { name = _pending };
            _pending = null;
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _pending = null;
            _active = new Scene { name = "game" };
        }
    }
}
