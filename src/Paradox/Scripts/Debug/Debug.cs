using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's log, called instead of UnityEngine.Debug: messages with an optional topic, format
/// arguments and a context object, and asserts. It writes through UnityEngine.Debug and drops the
/// messages of a topic that is switched off (LogTopics).
/// </summary>
public static class Debug
{
    #region Log

    public static void Log(string format, params object[] args)
    {
        Write(LogType.Log, null, null, format, args);
    }

    public static void Log(Topic topic, string format, params object[] args)
    {
        Write(LogType.Log, topic, null, format, args);
    }

    public static void Log(Topic topic, UnityEngine.Object context, string format, params object[] args)
    {
        Write(LogType.Log, topic, context, format, args);
    }

    public static void LogWarning(string format, params object[] args)
    {
        Write(LogType.Warning, null, null, format, args);
    }

    public static void LogWarning(Topic topic, string format, params object[] args)
    {
        Write(LogType.Warning, topic, null, format, args);
    }

    public static void LogWarning(Topic topic, UnityEngine.Object context, string format, params object[] args)
    {
        Write(LogType.Warning, topic, context, format, args);
    }

    public static void LogError(string format, params object[] args)
    {
        Write(LogType.Error, null, null, format, args);
    }

    public static void LogError(Topic topic, string format, params object[] args)
    {
        Write(LogType.Error, topic, null, format, args);
    }

    public static void LogError(Topic topic, UnityEngine.Object context, string format, params object[] args)
    {
        Write(LogType.Error, topic, context, format, args);
    }

    public static void LogException(Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogException(Exception exception, string format, params object[] args)
    {
        Write(LogType.Error, null, null, format, args);
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogException(Topic topic, Exception exception, string format, params object[] args)
    {
        if (LogTopics.Enabled(topic))
        {
            if (!string.IsNullOrEmpty(format))
            {
                Write(LogType.Error, topic, null, format, args);
            }
            UnityEngine.Debug.LogException(exception);
        }
    }

    public static void Break()
    {
        UnityEngine.Debug.Break();
    }

    private static void Write(LogType type, Topic? topic, UnityEngine.Object context, string format, object[] args)
    {
        if (topic.HasValue && !LogTopics.Enabled(topic.Value))
        {
            return;
        }
        string message = args == null || args.Length == 0 ? format ?? "" : string.Format(format, args);
        if (topic.HasValue)
        {
            message = "[" + topic.Value + "] " + message;
        }
        if (type == LogType.Error)
        {
            UnityEngine.Debug.LogError(message, context);
        }
        else if (type == LogType.Warning)
        {
            UnityEngine.Debug.LogWarning(message, context);
        }
        else
        {
            UnityEngine.Debug.Log(message, context);
        }
    }

    #endregion

    #region Assert

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError("Assertion failed: " + message);
        }
    }

    public static void AssertEqual<T>(T actual, T expected, string name = "value")
    {
        if (!EqualityComparer<T>.Default.Equals(actual, expected))
        {
            UnityEngine.Debug.LogError(string.Format("Assertion failed: {0} is {1}, expected {2}", name, Show(actual), Show(expected)));
        }
    }

    public static void AssertNotEqual<T>(T actual, T unexpected, string name = "value")
    {
        if (EqualityComparer<T>.Default.Equals(actual, unexpected))
        {
            UnityEngine.Debug.LogError(string.Format("Assertion failed: {0} is {1}", name, Show(actual)));
        }
    }

    private static string Show(object value)
    {
        return value == null ? "null" : value.ToString();
    }

    #endregion
}
