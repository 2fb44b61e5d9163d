// Stand-in for Unity's Application (UnityEngine): Quit (asks the host to end), data paths and the log event.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// In Unity this path is a per-user, platform-dependent folder; here it sits beside the
        /// running program.
        /// </summary>
        public static string persistentDataPath => Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void Quit() { Host.QuitRequested = true; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            foreach (LogCallback h in handlers.GetInvocationList())
            {
                try { h(condition, stackTrace, type); }
                catch (Exception e) { Console.Out.WriteLine("Exception: " + e); }
            }
        }
    }
}
