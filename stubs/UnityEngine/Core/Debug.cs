// Stand-in for UnityEngine.Debug (Unity engine, not rebuilt): what the game logs goes to the console
// and to Application.logMessageReceived, as in the player.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        public static void Break() { }

        static void Write(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message : (message ?? "Null").ToString();
            string stack = message is Exception ex ? ex.StackTrace ?? "" : "";
            Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (stack.Length > 0)
            {
                Console.Out.WriteLine(stack);
            }
            Application.RaiseLog(text, stack, type);
        }
    }
}
