using System;
using System.IO;

namespace Tests
{
    /// <summary>Input files that a test writes for itself, in a folder of its own.</summary>
    public static class Docs
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "caddy4SW-tests");

        // The folders of an earlier run are removed when this run makes its first.
        static Docs()
        {
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
        }

        public static string Folder()
        {
            // Each test gets a fresh GUID folder, so tests can reuse file names such as a.SLDPRT.
            var folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Writes a document of the SolidWorks stand-in (its XML format) and returns its path.</summary>
        public static string Write(string folder, string name, string xml)
        {
            var path = Path.Combine(folder, name);
            // An existing file of the same name is overwritten.
            File.WriteAllText(path, xml);
            return path;
        }
    }
}
