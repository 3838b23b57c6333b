using System;
using System.Diagnostics;
using System.IO;

namespace SystemEx
{
    public static class Unpack
    {
        public static int AsInt(object value)
        {
            return Convert.ToInt32(value);
        }
    }

    public static class FileEx
    {
        /// <summary>
        /// Copies the file, creating the destination folder if it is missing.
        /// </summary>
        public static void SafeCopyTo(this string source, string destination, bool overwrite)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(destination));
            Directory.CreateDirectory(folder);
            File.Copy(source, destination, overwrite);
        }
    }

    public static class AngleEx
    {
        public static double ToRadians(this double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }

    /// <summary>
    /// Reports the time elapsed between its creation and its disposal through the given action.
    /// </summary>
    public class DurationMonitor : IDisposable
    {
        private readonly string _label;
        private readonly Action<string> _report;
        private readonly Stopwatch _watch = Stopwatch.StartNew();

        public DurationMonitor(string label, Action<string> report)
        {
            _label = label;
            _report = report;
        }

        public void Dispose()
        {
            _watch.Stop();
            _report(_label + " " + _watch.ElapsedMilliseconds + " ms");
        }
    }
}

namespace System
{
    public static class ExceptionEx
    {
        /// <summary>
        /// Message naming the method that failed (the caller of this property).
        /// </summary>
        public static string FunctionFailedError
        {
            get { return "Function " + new StackFrame(1).GetMethod()?.Name + " failed!"; }
        }
    }
}
