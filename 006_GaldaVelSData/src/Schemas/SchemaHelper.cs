namespace GaldaVel.SData.Schemas
{
    using System;

    /// <summary>
    /// Simple class to help determine when a name is a list or an individual type.
    /// </summary>
    public static class SchemaHelper
    {
        /// <summary>
        /// The name suffix that is used in the SData syntax to designate a list of items.
        /// </summary>
        public const string ListSuffix = "--list";

        /// <summary>
        /// The name suffix that is used in the SData syntax to determine the type of an individual item.
        /// </summary>
        public const string TypeSuffix = "--type";

        /// <summary>
        /// Returns the name of a type without the 'list' or 'type' suffix.
        /// </summary>
        /// <param name="typeName">The name of the type to analyze.</param>
        /// <returns>The base name without the suffix.</returns>
        public static string GetBaseTypeName(string typeName)
        {
            // Suffixes are removed case-insensitively, so "Item--LIST" becomes "Item". At most one
            // suffix is removed, and --list is tried first.
            if (typeName.EndsWith(ListSuffix, StringComparison.InvariantCultureIgnoreCase))
            {
                return typeName.Substring(0, typeName.Length - ListSuffix.Length);
            }

            if (typeName.EndsWith(TypeSuffix, StringComparison.InvariantCultureIgnoreCase))
            {
                return typeName.Substring(0, typeName.Length - TypeSuffix.Length);
            }

            return typeName;
        }

        /// <summary>
        /// Determines if the type name represents a collection, i.e. if it has the list suffix in its name.
        /// </summary>
        /// <param name="typeName">The name of the entity type.</param>
        /// <returns>True if it is a collection type, otherwise false.</returns>
        public static bool IsCollectionType(string typeName)
        {
            // This uses the default culture-sensitive, case-sensitive comparison, unlike
            // GetBaseTypeName, so "Item--LIST" is not treated as a collection here even though its
            // suffix would be removed there.
            return typeName.EndsWith(ListSuffix);
        }
    }
}
