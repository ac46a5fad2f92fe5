using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a unit test and reports through the log whether it passed: it fails if it throws, or if an error, assert
/// or exception is logged while it runs.
/// </summary>
public static class UnitTest
{
    public static void Run(string name, Action test)
    {
        string failure;

        using (var log = new ErrorLog())
        {
            try
            {
                test();
            }
            catch (System.Exception exception)
            {
                log.Add(exception);
            }

            failure = log.Failure;
        }

        Report(name, failure);
    }

    public static void Exception<TException>(Action test, params string[] names) where TException : System.Exception
    {
        string failure = null;

        using (var log = new ErrorLog())
        {
            try
            {
                test();
                failure = "expected {0}, but nothing was thrown".Args(TypeUtils.Name<TException>(true));
            }
            catch (TException)
            {
            }
            catch (System.Exception exception)
            {
                failure = "expected {0}, but got {1}: {2}".Args(TypeUtils.Name<TException>(true), TypeUtils.Name(exception.GetType(), true), exception.Message);
            }

            failure = failure ?? log.Failure;
        }

        Report(Name(names), failure);
    }

    internal static string Name(string[] names)
    {
        return string.Join(": ", names);
    }

    internal static void Report(string name, string failure)
    {
        if (failure == null)
        {
            Debug.Log("Unit test {0} passed", name.Quote());
        }
        else
        {
            Debug.LogError("Unit test {0} failed: {1}", name.Quote(), failure);
        }
    }

    /// <summary>
    /// Collects the errors, asserts and exceptions logged while it is open.
    /// </summary>
    internal sealed class ErrorLog : IDisposable
    {
        private readonly List<string> m_errors = new List<string>();
        private bool m_open;

        public ErrorLog()
        {
            Application.logMessageReceived += OnLogMessage;
            m_open = true;
        }

        public string Failure
        {
            get { return m_errors.Count > 0 ? string.Join("; ", m_errors) : null; }
        }

        public void Add(System.Exception exception)
        {
            m_errors.Add("{0}: {1}".Args(TypeUtils.Name(exception.GetType(), true), exception.Message));
        }

        public void Dispose()
        {
            if (m_open)
            {
                Application.logMessageReceived -= OnLogMessage;
                m_open = false;
            }
        }

        private void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception)
            {
                m_errors.Add(condition);
            }
        }
    }
}
