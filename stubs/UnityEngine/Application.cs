// Stand-in for the engine's Application: frame-rate setting, play mode and the log event.
namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static int targetFrameRate = -1;

        // The stand-in has no editor: the game is always playing.
        public static bool isPlaying { get { return true; } }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers != null)
            {
                handlers(condition, stackTrace, type);
            }
        }
    }
}
