// Stand-in for the Unity engine (Debug, SendMessageOptions): log lines go to the host's output.
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message)
        {
            Host.Log(Convert.ToString(message));
        }

        public static void LogWarning(object message)
        {
            Host.Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Host.Errors.Add(Convert.ToString(message));
            Host.Log("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            // The loop peels off reflection wrappers down to the first other exception before
            // recording it; Unity logs the exception exactly as passed.
            while (exception is System.Reflection.TargetInvocationException && exception.InnerException != null)
                exception = exception.InnerException;
            Host.Errors.Add(exception.ToString());
            Host.Log("Exception: " + exception);
        }

        /// <summary>Editor drawing: nothing to show without a renderer.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
