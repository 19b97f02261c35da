using System;
using System.Reflection;
using System.ComponentModel;

namespace GaldaVel.Extensions
{
    /// <summary>
    /// Extensions to System.Enum
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Standard description extension for enums. It returns the description if
        /// the fields value has a System.ComponentModel.DescriptionAttribute assigned
        /// to it, otherwise it returns the regular string value associated with the
        /// enumerated instance. 
        /// </summary>
        /// <param name="enumValue">The System.Enum instance</param>
        /// <returns>The enums Description value if one is defined, otherwise the
        /// standard string value for the enumerated field instance</returns>
        public static string ToDescription(this System.Enum enumValue)
        {
            Type type = enumValue.GetType();
            // GetMember looks up the field by its name, so a value that matches no single named
            // field (an undefined number or a combination of flags) finds no member and falls
            // through to the plain string.
            MemberInfo[] members = type.GetMember(enumValue.ToString());
            if ((members != null) && (members.Length > 0))
            {
                object[] attributes = members[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                // Only the first DescriptionAttribute is used; the loop returns on its first pass.
                foreach (DescriptionAttribute o in attributes)
                {
                    return o.Description;
                }
            }
            return enumValue.ToString();
        }
    }
}
