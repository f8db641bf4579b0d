// Stand-in for Unity: Debug. Messages go to StandIn.Output; errors are also kept in StandIn.Errors.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";
        public static void Log(object message) => StandIn.Output(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message)
        {
            StandIn.Errors.Add(Text(message));
            StandIn.Output("Error: " + Text(message));
        }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => LogError(exception);
    }
}
