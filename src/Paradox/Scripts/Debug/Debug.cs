using System;
using System.Collections.Generic;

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
        UnityEngine.Debug.Log(Format(format, args));
    }

    public static void Log(Topic topic, string format, params object[] args)
    {
        if (LogTopics.Enabled(topic))
        {
            UnityEngine.Debug.Log(Format(topic, format, args));
        }
    }

    public static void Log(Topic topic, UnityEngine.Object context, string format, params object[] args)
    {
        if (LogTopics.Enabled(topic))
        {
            UnityEngine.Debug.Log(Format(topic, format, args), context);
        }
    }

    public static void LogWarning(string format, params object[] args)
    {
        UnityEngine.Debug.LogWarning(Format(format, args));
    }

    public static void LogWarning(Topic topic, string format, params object[] args)
    {
        if (LogTopics.Enabled(topic))
        {
            UnityEngine.Debug.LogWarning(Format(topic, format, args));
        }
    }

    public static void LogWarning(Topic topic, UnityEngine.Object context, string format, params object[] args)
    {
        if (LogTopics.Enabled(topic))
        {
            UnityEngine.Debug.LogWarning(Format(topic, format, args), context);
        }
    }

    public static void LogError(string format, params object[] args)
    {
        UnityEngine.Debug.LogError(Format(format, args));
    }

    public static void LogError(Topic topic, string format, params object[] args)
    {
        if (LogTopics.Enabled(topic))
        {
            UnityEngine.Debug.LogError(Format(topic, format, args));
        }
    }

    public static void LogError(Topic topic, UnityEngine.Object context, string format, params object[] args)
    {
        if (LogTopics.Enabled(topic))
        {
            UnityEngine.Debug.LogError(Format(topic, format, args), context);
        }
    }

    public static void LogException(Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogException(Exception exception, string format, params object[] args)
    {
        UnityEngine.Debug.LogError(Format(format, args));
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogException(Topic topic, Exception exception, string format, params object[] args)
    {
        if (LogTopics.Enabled(topic))
        {
            string message = Format(format, args);
            if (message.Length > 0)
            {
                UnityEngine.Debug.LogError(Format(topic, message));
            }
            UnityEngine.Debug.LogException(exception);
        }
    }

    public static void Break()
    {
        UnityEngine.Debug.Break();
    }

    private static string Format(string format, object[] args)
    {
        return args == null || args.Length == 0 ? format ?? "" : string.Format(format, args);
    }

    private static string Format(Topic topic, string format, params object[] args)
    {
        return "[" + topic + "] " + Format(format, args);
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
