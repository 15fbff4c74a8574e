// Stand-in for the engine's Debug: writes to the console with the level and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    /// <summary>
    /// DrawLine and DrawRay do nothing here, unlike the engine, which draws in the Scene view; only
    /// exceptions carry a stack trace.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), "");
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args), "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(LogType type, string condition, string stackTrace)
        {
            Console.WriteLine("[" + type + "] " + condition + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : ""));
            Application.RaiseLogMessage(condition, stackTrace, type);
        }
    }
}
