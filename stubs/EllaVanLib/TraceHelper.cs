// Stand-in for the vendor's TraceHelper: sends System.Diagnostics.Trace output to a log file named after the program.
using System;
using System.Diagnostics;
using System.IO;

namespace EllaVanLib
{
    public static class TraceHelper
    {
        public static void InitTracing()
        {
            InitTracing(Path.Combine(Path.GetTempPath(), "EllaVan"));
        }

        public static void InitTracing(string logDirectory)
        {
            Directory.CreateDirectory(logDirectory);
            string path = Path.Combine(logDirectory, Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName) + ".log");
            Trace.Listeners.Remove(path);
            Trace.Listeners.Add(new TextWriterTraceListener(path, path));
            Trace.AutoFlush = true;
        }
    }
}
