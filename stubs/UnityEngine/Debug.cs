// Stand-in for the engine's Debug (no engine is served here): one line per message on the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Stand-in-only: raised with each line written, so tests can read the log.</summary>
        public static event Action<string> logged;

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Error: ", exception.GetType().Name + ": " + exception.Message);
        public static void Break() { }

        static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            Console.Out.WriteLine(line);
            logged?.Invoke(line);
        }
    }
}
