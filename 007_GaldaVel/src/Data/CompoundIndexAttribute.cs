using System;

namespace GaldaVel.Data
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CompoundIndexAttribute : Attribute
    {
        /// <summary>
        /// Both name and fieldNames must be non-empty; an empty value throws ArgumentNullException,
        /// not ArgumentException. The fields are used in the order given.
        /// </summary>
        public CompoundIndexAttribute(string name, bool isAscending, params string[] fieldNames)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            if (fieldNames == null || fieldNames.Length == 0)
                throw new ArgumentNullException("fieldNames");

            this.Name = name;
            this.IsAscending = isAscending;
            this.Fields = fieldNames;
        }

        /// <summary>
        /// Name of the fields that will make up the compound index
        /// </summary>
        public string[] Fields { get; set; }
        /// <summary>
        /// True the fields will be sorted in acsending order.  False sorted decsending order
        /// </summary>
        public bool IsAscending { get; set; }

        /// <summary>
        /// Name of the compound index
        /// </summary>
        public string Name { get; set; }
    }
}
