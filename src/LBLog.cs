/*
 * A static logging facade: warnings, errors and exceptions go to Unity's Debug with an optional
 * context object, and each one-argument overload forwards with a null context.
 */
using UnityEngine;
using System;

public static class LBLog
{
    public static void Log(object message)
    {
        Log(message, null);
    }

    public static void Log(object message, UnityEngine.Object context)
    {
    }

    public static void LogWarning(object message)
    {
        LogWarning(message, null);
    }
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        Debug.LogWarning(message, context);
    }
    public static void LogError(object message)
    {
        LogError(message, null);
    }
    public static void LogError(object message, UnityEngine.Object context)
    {
        Debug.LogError(message, context);
    }
    /// <summary>
    /// Debug.LogException receives the exception object rather than text, so its type and stack
    /// trace reach the log.
    /// </summary>
    public static void LogException(Exception exception)
    {
        LogException(exception, null);
    }

    public static void LogException(Exception exception, UnityEngine.Object context)
    {
        Debug.LogException(exception, context);
    }
}
