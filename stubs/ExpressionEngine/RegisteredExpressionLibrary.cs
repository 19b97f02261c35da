// Stand-in for the host expression engine's entry of a registered function library.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Sage.Intergration.SagePay.Payments
{
    /// <summary>
    /// A registered library: its path, and the first exported class marked <see cref="FunctionLibraryAttribute"/> in
    /// the assembly there (null when the file is missing, does not load or has none).
    /// </summary>
    public class RegisteredExpressionLibrary
    {
        private readonly Lazy<Type> _type;

        public RegisteredExpressionLibrary(string filename)
        {
            Filename = filename;
            _type = new Lazy<Type>(FindType);
        }

        public string Filename { get; private set; }

        public Type Type
        {
            get { return _type.Value; }
        }

        private Type FindType()
        {
            if (!File.Exists(Filename))
                return null;

            try
            {
                var assembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => !a.IsDynamic && string.Equals(a.Location, Path.GetFullPath(Filename), StringComparison.Ordinal))
                    ?? Assembly.LoadFrom(Filename);
                return assembly.GetExportedTypes().FirstOrDefault(t => t.IsClass && t.IsDefined(typeof(FunctionLibraryAttribute), false));
            }
            catch (Exception e) when (e is BadImageFormatException || e is FileLoadException || e is ReflectionTypeLoadException)
            {
                return null;
            }
        }
    }
}
