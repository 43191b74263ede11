/*
 * Routes log messages at debug, error and fatal levels to LORNEREX.Debug, always under the
 * Networking category.
 */
using System;

public class TaskLogger
{
    public static void Log(object message)
    {
        LORNEREX.Debug.LogDebug(message, LORNEREX.Debug.cat.Networking);
    }

    public static void LogException(Exception exception)
    {
        // Folds the message and stack trace into one string separated by a newline. Inner
        // exceptions are not included.
        LORNEREX.Debug.LogFatal("Exception: " + exception.Message + "\n" + exception.StackTrace, LORNEREX.Debug.cat.Networking);
    }

    public static void LogError(object message)
    {
        LORNEREX.Debug.LogError(message, LORNEREX.Debug.cat.Networking);
    }
}
