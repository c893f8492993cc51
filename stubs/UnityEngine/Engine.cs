// Stand-in for Unity's engine services (UnityEngine): coroutines and their yield instructions,
// Time, Input, Screen, Cursor, Debug and the script attributes. Not Unity: StandIn.Host sets the
// time, the screen and the input.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines one step at a time against the host's frame counter and game time, and holds
    /// the time, input, screen and log state that the host sets and reads.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: yield null or any plain value waits a frame, WaitForSeconds waits game time.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool stopped, done;
        object waitOn;
        double resumeAt;
        int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; root = routine; this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Finished => stopped || done;

        internal bool Ready()
        {
            if (World.frame <= yieldFrame) return false;
            switch (waitOn)
            {
                case WaitForSeconds _: return Time.now >= resumeAt - 1e-6;
                case Coroutine c: return c.Finished;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!Finished)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitOn = y;
                yieldFrame = World.frame;
                if (y is WaitForSeconds s) resumeAt = Time.now + s.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        internal static double now, realNow;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) held[i] = down[i] = up[i] = false;
            touchList.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Stays 1920 by 1080 unless the host sets it, unlike Unity, which reports the real window
        /// size.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which replaces the mouse cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Debug
    {
        /// <summary>Every line logged since the host's last reset.</summary>
        internal static readonly List<string> lines = new List<string>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static bool echo = true;

        static void Write(string line)
        {
            lines.Add(line);
            if (echo) Console.WriteLine(line);
        }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        /// <summary>
        /// The context is ignored here, unlike Unity, which links the log entry to that object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception e)
        {
            exceptions.Add(e);
            Write("Exception: " + e);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
