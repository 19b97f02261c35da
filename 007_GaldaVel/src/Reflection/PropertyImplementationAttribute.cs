/*
 * Attribute that tags one property or field with an implementation path string.
 */
using System;

namespace GaldaVel.Reflection
{
    /// <summary>
    /// Provides the implementation for a field or property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class PropertyImplementationAttribute : Attribute
    {
        public PropertyImplementationAttribute(String implementationPath)
        {
            // Only null is rejected; an empty path is accepted and stored as given.
            if (implementationPath == null)
                throw new ArgumentNullException("implementationPath");

            this.ImplementationPath = implementationPath;
        }

        public String ImplementationPath { get; set; }
    }
}
