// Stand-in for the Unity engine: Application (platform, paths, log event, quit; the scene part is in Core), RuntimePlatform, NetworkReachability.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Raised by Quit(); the player (and the frame loop) stop on it. Quit never ends the process itself.
        public static event UnityEngine.Events.UnityAction quitting;

        public static RuntimePlatform platform => RuntimePlatform.Android; // the game is built for Android (BpBridge reaches its SDK through AndroidJavaObject)

        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "PlayerData") : env;
            }
        }

        public static void Quit() => quitting?.Invoke();

        // No browser here: the request is only logged.
        public static void OpenURL(string url) => Console.Error.WriteLine("[OpenURL] " + url);

        static readonly object logLock = new object();

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            lock (logLock)
            {
                Console.Error.WriteLine(type == LogType.Log ? condition : "[" + type + "] " + condition);
                if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
                    Console.Error.WriteLine(stackTrace);
            }
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }
}
