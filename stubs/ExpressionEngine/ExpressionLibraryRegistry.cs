// Stand-in for the host expression engine's registry of function libraries: a text file of library paths,
// one a line, beside the running program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Sage.Intergration.SagePay.Payments
{
    /// <summary>
    /// The function libraries registered with the expression engine, kept in <c>expression-libraries.txt</c> in
    /// the program's base directory (missing: none).
    /// </summary>
    public class ExpressionLibraryRegistry
    {
        private static readonly ExpressionLibraryRegistry _current = new ExpressionLibraryRegistry();

        public static ExpressionLibraryRegistry Current
        {
            get { return _current; }
        }

        private static string FileName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "expression-libraries.txt"); }
        }

        /// <summary>
        /// The registered libraries, read anew from the file.
        /// </summary>
        public ICollection<RegisteredExpressionLibrary> Registered
        {
            get { return ReadPaths().Select(path => new RegisteredExpressionLibrary(path)).ToList(); }
        }

        /// <summary>
        /// Adds the library's full path, unless it is listed already.
        /// </summary>
        public void Register(string path)
        {
            var fullPath = Path.GetFullPath(path);
            var paths = ReadPaths();
            if (!paths.Contains(fullPath))
                WritePaths(paths.Concat(new[] { fullPath }));
        }

        /// <summary>
        /// Removes every line that is the path.
        /// </summary>
        public void Unregister(string path)
        {
            WritePaths(ReadPaths().Where(listed => listed != path));
        }

        private static List<string> ReadPaths()
        {
            return File.Exists(FileName)
                ? File.ReadAllLines(FileName, Encoding.UTF8).Where(line => line.Length > 0).ToList()
                : new List<string>();
        }

        private static void WritePaths(IEnumerable<string> paths)
        {
            File.WriteAllLines(FileName, paths, new UTF8Encoding(false));
        }
    }
}
