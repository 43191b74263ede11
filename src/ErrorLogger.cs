/*
 * Static wrappers that pass each message, optional context object and exception straight to
 * Unity's Debug logging, with no filtering or formatting.
 */
using UnityEngine;
using System;

public static class ErrorLogger
{
    public static void Log(object message, UnityEngine.Object context = null) {
        Debug.Log(message, context);
    }

    public static void LogWarning(object message, UnityEngine.Object context = null) {
        Debug.LogWarning(message, context);
    }

    public static void LogError(object message, UnityEngine.Object context = null) {
        Debug.LogError(message, context);
    }

    /// <summary>
    /// Passing the exception itself lets Unity log its stack trace.
    /// </summary>
    public static void LogException(Exception e, UnityEngine.Object context = null) {
        Debug.LogException(e, context);
    }
}
