// Stands in for the Unity engine: the frame loop, time, screen, input, application and gizmos. The
// values that a device or the editor would give are set by the host program.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine; it has no Unity counterpart.
    /// </summary>
    public static class Host
    {
        static readonly Dictionary<IEnumerator, float> coroutines = new Dictionary<IEnumerator, float>();

        /// <summary>
        /// Runs one frame: Start on each behaviour not yet started, Update on each enabled behaviour of
        /// an active object, then the coroutines that are due.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                GameObject.Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy))
            {
                GameObject.Call(behaviour, "Update");
            }
            foreach (KeyValuePair<IEnumerator, float> coroutine in coroutines.ToList().Where(c => Time.time > c.Value))
            {
                Step(coroutine.Key);
            }
        }

        /// <summary>
        /// Starts a fresh run: no objects, coroutines, time, input or records.
        /// </summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Screen.fullScreen = false;
            Input.touches = new Touch[0];
            Input.anyKey = false;
            Application.openedURLs.Clear();
            Application.externalCalls.Clear();
            Gizmos.drawn.Clear();
        }

        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                coroutines[routine] = Time.time + (wait == null ? 0 : wait.seconds);
            }
            else
            {
                coroutines.Remove(routine);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static bool fullScreen { get; set; }
    }

    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];
        public static bool anyKey { get; set; }
        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// OpenURL and ExternalCall record what they were asked: no browser is started.
    /// </summary>
    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();
        public static readonly List<string> externalCalls = new List<string>();

        public static bool isPlaying { get; set; }
        public static RuntimePlatform platform { get; set; }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            externalCalls.Add(functionName + "(" + string.Join(", ", args) + ")");
        }
    }

    /// <summary>
    /// Records each draw with its colour: nothing is rendered.
    /// </summary>
    public static class Gizmos
    {
        public static readonly List<(string shape, Vector3 center, Vector3 size, Color color)> drawn = new List<(string, Vector3, Vector3, Color)>();

        public static Color color { get; set; }

        public static void DrawGUITexture(Rect screenRect, Texture texture)
        {
            drawn.Add(("texture", screenRect.position + screenRect.size * 0.5f, screenRect.size, color));
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
            drawn.Add(("cube", center, size, color));
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum ScreenOrientation
    {
        AutoRotation = 5
    }

    public enum RuntimePlatform
    {
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }
}
