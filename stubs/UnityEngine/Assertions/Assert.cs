// Stand-in for UnityEngine.Assertions.Assert (Unity engine): throws AssertionException on failure.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { } }

    /// <summary>
    /// Unity marks these methods with Conditional("UNITY_ASSERTIONS"), so they are compiled out of
    /// builds without that symbol, but this stub always runs them.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = true;
        static void Fail(string m, string user) { if (raiseExceptions) throw new AssertionException(m, user); Debug.LogAssertion(m + " " + user); }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull<T>(T value, string message = null) where T : class { if (!(value is Object o ? o == null : value == null)) Fail("Value was not Null", message); }
        public static void IsNotNull<T>(T value, string message = null) where T : class { if (value is Object o ? o == null : value == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are not equal. Expected: {expected} == {actual}", message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are equal. Expected: {expected} != {actual}", message); }
        public static void AreApproximatelyEqual(float expected, float actual, string message = null) { if (!Mathf.Approximately(expected, actual)) Fail($"Values are not close enough. {expected} {actual}", message); }
    }
}
