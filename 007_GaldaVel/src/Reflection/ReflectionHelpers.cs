using System;
using System.Reflection;

namespace GaldaVel.Reflection
{
    /// <summary>
    /// Finds a member in a fixed order: public property, then field, then interface properties,
    /// then linqParameterType. Name matching ignores case.
    /// </summary>
    public class ReflectionHelpers
    {
        private const BindingFlags DefaultBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.IgnoreCase;

        /// <summary>
        /// Get property or field information based on class type.
        /// </summary>
        /// <param name="targetType">Class Type in which field name needs to be found</param>
        /// <param name="fieldName">Field name to find</param>
        /// <returns>Memberinfo class for the filed name</returns>
        public static MemberInfo GetMemberWorker(Type targetType, String fieldName, Type linqParameterType)
        {
            var propInfo = targetType.GetProperty(fieldName, DefaultBindingFlags);
            if (propInfo != null)
                return propInfo;

            var fieldInfo = targetType.GetField(fieldName, DefaultBindingFlags);
            if (fieldInfo != null)
                return fieldInfo;

            // Interfaces are searched for properties only, not fields.
            foreach (var i in targetType.GetInterfaces())
            {
                propInfo = i.GetProperty(fieldName, DefaultBindingFlags);
                if (propInfo != null)
                    return propInfo;
            }

            // Recurses at most one level, because the fallback type is passed null. If nothing
            // matches, MissingFieldException is thrown.
            if (linqParameterType != null)
                return GetMemberWorker(linqParameterType, fieldName, null);

            throw new MissingFieldException(fieldName);
        }
    }
}
