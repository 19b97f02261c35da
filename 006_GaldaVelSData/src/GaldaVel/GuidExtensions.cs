using System;

namespace GaldaVel
{
    /// <summary>
    /// Extensions of <see cref="Guid"/>.
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// The 8-4-4-4-12 form without braces.
        /// </summary>
        public static string Format(this Guid guid)
        {
            return guid.ToString("D");
        }
    }
}
