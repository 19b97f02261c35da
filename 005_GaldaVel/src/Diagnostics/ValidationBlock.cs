using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace GaldaVel.Diagnostics
{
    /// <summary>
    /// Checks arguments and records each failed check as a result, logged as a warning.
    /// <para>A failed check does not throw: callers go on to their own tests (a registration that
    /// rejects a type returns false, an inspection of a DLL goes on past types that are not
    /// components) and the validate activities gather the results of their children.</para>
    /// </summary>
    public class ValidationBlock : IDisposable
    {
        private readonly List<string> _results = new List<string>();

        /// <summary>
        /// The messages of the checks that failed, in order.
        /// </summary>
        public ReadOnlyCollection<string> Results
        {
            get { return _results.AsReadOnly(); }
        }

        /// <summary>
        /// Copies the results of <paramref name="source"/> into <paramref name="target"/>.
        /// </summary>
        public static void Copy(ValidationBlock target, ValidationBlock source)
        {
            if (target != null && source != null && !ReferenceEquals(target, source))
            {
                target._results.AddRange(source._results);
            }
        }

        /// <summary>
        /// Formats <paramref name="template"/> with {0} the value, {1} the key and {2} the tag.
        /// </summary>
        public static string FormatMessage(string template, object value, string key, string tag)
        {
            return String.Format(CultureInfo.CurrentCulture, template ?? String.Empty, value, key, tag);
        }

        public bool NotNull(string arg, object value)
        {
            return Check(value != null, arg, "must not be null.");
        }

        /// <summary>
        /// <paramref name="value"/> must be a type that <paramref name="target"/> is assignable from.
        /// </summary>
        public bool IsAssignable(string arg, Type value, Type target)
        {
            return Check(value != null && target != null && target.IsAssignableFrom(value), arg, String.Format(CultureInfo.CurrentCulture, "'{0}' is not assignable to '{1}'.", value, target));
        }

        /// <summary>
        /// <paramref name="value"/> must read as a type name, with or without its assembly
        /// (<c>Namespace.Type</c> or <c>Namespace.Type, Assembly</c>), a generic type's bracketed
        /// arguments aside; nothing is loaded.
        /// </summary>
        public bool IsAssemblyQualifiedName(string arg, string value, bool allowNull)
        {
            if (String.IsNullOrEmpty(value))
            {
                return Check(allowNull, arg, "must not be null or empty.");
            }

            var split = FindAssemblySeparator(value);
            var typeName = (split < 0 ? value : value.Substring(0, split)).Trim();
            var outerName = typeName.Split('[')[0];
            var valid = outerName.Length > 0 && outerName.IndexOfAny(new[] { ' ', '\t', ',' }) < 0;
            if (valid && split >= 0)
            {
                try
                {
                    valid = !String.IsNullOrEmpty(new AssemblyName(value.Substring(split + 1).Trim()).Name);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is FileLoadException)
                {
                    valid = false;
                }
            }

            return Check(valid, arg, String.Format(CultureInfo.CurrentCulture, "'{0}' is not an assembly qualified type name.", value));
        }

        public bool IsFile(string arg, string path, bool mustExist, bool allowNullOrEmpty)
        {
            return IsPath(arg, path, mustExist, allowNullOrEmpty, File.Exists, "file");
        }

        public bool IsFolder(string arg, string path, bool mustExist, bool allowNullOrEmpty)
        {
            return IsPath(arg, path, mustExist, allowNullOrEmpty, Directory.Exists, "folder");
        }

        public void Dispose()
        {
        }

        private bool IsPath(string arg, string path, bool mustExist, bool allowNullOrEmpty, Func<string, bool> exists, string kind)
        {
            if (String.IsNullOrEmpty(path))
            {
                return Check(allowNullOrEmpty, arg, "must not be null or empty.");
            }

            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return Check(false, arg, String.Format(CultureInfo.CurrentCulture, "'{0}' is not a valid path.", path));
            }

            return Check(!mustExist || exists(path), arg, String.Format(CultureInfo.CurrentCulture, "the {0} '{1}' does not exist.", kind, path));
        }

        /// <summary>
        /// The index of the comma that ends the type name, outside generic argument brackets; -1 if none.
        /// </summary>
        private static int FindAssemblySeparator(string value)
        {
            var depth = 0;
            for (var i = 0; i < value.Length; i++)
            {
                switch (value[i])
                {
                    case '[':
                        depth++;
                        break;
                    case ']':
                        depth--;
                        break;
                    case ',':
                        if (depth == 0)
                        {
                            return i;
                        }

                        break;
                }
            }

            return -1;
        }

        private bool Check(bool condition, string arg, string message)
        {
            if (!condition)
            {
                var result = String.Format(CultureInfo.CurrentCulture, "{0}: {1}", arg, message);
                _results.Add(result);
                using (var diagnosis = new DiagnosisBlock(String.Empty))
                {
                    diagnosis.LogWarning("ValidationBlock", result);
                }
            }

            return condition;
        }
    }
}
