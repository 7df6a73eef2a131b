// Stand-in for UnityEngine's Debug (plain, in-process): messages go to EngineLoop.Log (the last 1000). Printing to
// stderr is quiet by default: FLIGHTSIM_LOG=1 prints every message, FLIGHTSIM_LOG=0 none; unset prints exceptions
// only. DrawLine/DrawRay draw nothing (they are editor gizmos).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly string s_Mode = Environment.GetEnvironmentVariable("FLIGHTSIM_LOG");

        static void Write(string kind, object message, bool isException)
        {
            string line = kind + ": " + (message == null ? "Null" : message.ToString());
            EngineLoop.AddLog(line);
            if (s_Mode == "1" || (isException && s_Mode != "0")) Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("Log", message, false); }
        public static void LogWarning(object message) { Write("Warning", message, false); }
        public static void LogError(object message) { Write("Error", message, false); }
        public static void LogException(Exception exception) { Write("Exception", exception, true); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception, true); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
    }
}
