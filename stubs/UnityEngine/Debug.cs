// Stand-in for Unity's Debug (UnityEngine): prints "<Level>: <message>" to stdout and raises
// Application.logMessageReceived; DrawRay/DrawLine draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context is ignored here; Unity uses it to highlight that object when the Console
        /// entry is selected.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);

        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            if (exception is System.Reflection.TargetInvocationException && exception.InnerException != null)
                exception = exception.InnerException;
            string condition = exception.GetType().Name + ": " + exception.Message;
            Console.Out.WriteLine("Exception: " + condition
                + (string.IsNullOrEmpty(exception.StackTrace) ? "" : Environment.NewLine + exception.StackTrace));
            Application.RaiseLog(condition, exception.StackTrace ?? "", LogType.Exception);
        }

        static void Write(LogType type, object message)
        {
            string condition = message == null ? "Null" : message.ToString();
            string level = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error";
            Console.Out.WriteLine(level + ": " + condition);
            Application.RaiseLog(condition, "", type);
        }

        /// <summary>
        /// This draws nothing here; Unity draws the line in the Scene view for the given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }
}
