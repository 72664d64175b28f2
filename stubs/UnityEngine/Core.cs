// Stand-in for Unity's Debug, Application, Time, Resources, AsyncOperation and the
// serialization attributes (Unity engine). Log lines go to Application.logMessageReceived
// and, unless Debug.Quiet is set, to the console.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has Assert, between Error and Warning, so these numeric values differ from
    /// Unity's.
    /// </summary>
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Stand-in switch: when set, log lines are not written to the console.</summary>
        public static bool Quiet;

        private static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            if (!Quiet)
            {
                var prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
                Console.WriteLine(prefix + text);
            }
            Application.RaiseLog(text, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        /// <summary>
        /// The context object is ignored here. Unity uses it to link the log line to that object in
        /// the Editor.
        /// </summary>
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    /// <summary>Thrown by an engine member used where Unity does not allow it.</summary>
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace is always empty here. Unity fills it in according to its stack-trace
        /// settings.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        private static string _dataPath = Path.GetFullPath("Assets");

        /// <summary>Set by the start (--data); Unity's Assets folder of the shipped program. As in
        /// Unity, only the main thread may read it.</summary>
        public static string dataPath
        {
            get => EngineLoop.IsMainThread ? _dataPath : throw new UnityException("get_dataPath can only be called from the main thread.");
            set => _dataPath = value;
        }
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// This is settable, with a fixed default. In Unity it is read-only and comes from the
        /// project's player settings.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
        /// <summary>
        /// This is always true here. In the Unity Editor it is false outside Play mode.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>Set by Quit; the start stops its loop when it is set.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void Quit() => Quit(0);

        /// <summary>
        /// The exit code is unused, and calls after the first do nothing. Unity's player exits with
        /// that code.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var b in EngineLoop.Behaviours.ToArray()) b.RunApplicationQuit();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)EngineLoop.Clock.Elapsed.TotalSeconds;
        /// <summary>
        /// It is derived from the float time, so it has only float precision. Unity keeps this
        /// value as a double.
        /// </summary>
        public static double timeAsDouble => time;
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;
        public bool isDone { get; private set; }

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove => _completed -= value;
        }

        internal void Complete()
        {
            isDone = true;
            _completed?.Invoke(this);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            // Apart from the component case, the asset comes back whatever its type. Unity's
            // Load(path, type) gives null for an asset that is not of that type.
            var asset = AssetFiles.Load("Resources/" + path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return asset;
        }

        /// <summary>
        /// Nothing is unloaded here; the operation just completes when the next frame runs its
        /// posted actions.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            EngineLoop.Post(op.Complete);
            return op;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
