using System;
using System.IO;

namespace Utility
{
    /// <summary>
    /// The program's log folder and its per-module text logs.
    /// </summary>
    public static class Document
    {
        public static string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log_report");

        /// <summary>
        /// Appends a time-stamped line to logPath/id.log.
        /// </summary>
        public static void TLog(string id, string line)
        {
            Directory.CreateDirectory(logPath);
            File.AppendAllText(Path.Combine(logPath, id + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + line + Environment.NewLine);
        }
    }
}
