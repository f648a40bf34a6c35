// Stand-in for the Unity engine: Debug and LogType (part of stubs/UnityEngine). Lines go to standard error and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception)
        {
            string text = exception == null ? "Null" : exception.GetType().FullName + ": " + exception.Message;
            Application.RaiseLog(text, exception?.StackTrace ?? "", LogType.Exception);
        }

        // Editor-only: pausing and scene-view lines do nothing in the player.
        public static void Break() { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(LogType type, object message) => Application.RaiseLog(message == null ? "Null" : message.ToString(), "", type);
    }
}
