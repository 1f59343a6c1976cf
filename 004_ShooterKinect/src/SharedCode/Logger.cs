using System;
using System.Diagnostics;

namespace SharedCode
{
    /// <summary>
    /// Kinds of log entries.
    /// </summary>
    public enum LogType
    {
        Info,
        State,
        Success,
        Error
    }

    /// <summary>
    /// Writes log entries, with their time, kind and tag, to the trace listeners.
    /// </summary>
    public static class Logger
    {
        public static void Log(LogType type, string tag, string text)
        {
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + type + " " + tag + ": " + text);
        }

        public static void Error(string tag, string text)
        {
            Log(LogType.Error, tag, text);
        }
    }
}
