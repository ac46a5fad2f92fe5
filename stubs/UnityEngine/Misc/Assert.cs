// Stand-in for UnityEngine.Assertions.Assert and AssertionException (Unity engine, not rebuilt): a
// failed assertion is logged as an assertion (LogType.Assert), as in the player, or thrown as an
// AssertionException when raiseExceptions is set.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        readonly string m_userMessage;

        public AssertionException(string message, string userMessage) : base(message) { m_userMessage = userMessage; }

        public override string Message { get { return m_userMessage == null ? base.Message : base.Message + "\n" + m_userMessage; } }
    }

    public static class Assert
    {
        public static bool raiseExceptions = false;

        public static void IsTrue(bool condition) { IsTrue(condition, null); }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                Fail("Value was False\nExpected: True", message);
            }
        }

        public static void IsFalse(bool condition) { IsFalse(condition, null); }

        public static void IsFalse(bool condition, string message)
        {
            if (condition)
            {
                Fail("Value was True\nExpected: False", message);
            }
        }

        public static void IsNull<T>(T value) where T : class { IsNull(value, null); }

        public static void IsNull<T>(T value, string message) where T : class
        {
            if (!IsNullValue(value))
            {
                Fail("Value was not Null\nExpected: Null", message);
            }
        }

        public static void IsNotNull<T>(T value) where T : class { IsNotNull(value, null); }

        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (IsNullValue(value))
            {
                Fail("Value was Null\nExpected: not Null", message);
            }
        }

        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }

        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!EqualityComparer<T>.Default.Equals(actual, expected))
            {
                Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
            }
        }

        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }

        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (EqualityComparer<T>.Default.Equals(actual, expected))
            {
                Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
            }
        }

        // A destroyed engine object counts as null, as Unity's == says.
        static bool IsNullValue(object value) { return value is Object o ? o == null : value == null; }

        static void Fail(string detail, string message)
        {
            string text = "Assertion failure. " + detail;
            if (raiseExceptions)
            {
                throw new AssertionException(text, message);
            }
            Debug.Assert(false, message == null ? text : text + "\n" + message);
        }
    }
}
