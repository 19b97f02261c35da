namespace GaldaVel.SData 
{
    #region Using Statements

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using PropertyAttributePair = System.Collections.Generic.KeyValuePair<System.Reflection.PropertyInfo, System.Runtime.Serialization.DataMemberAttribute>;

    #endregion

    /// <summary>
    /// Extensions methods for the PropertyInfo class.
    /// </summary>
    public static class PropertyExtensions
    {
        private static Dictionary<string, PropertyInfo> _sdataObjectProperties;

        /// <summary>
        /// Initializes the <see cref="PropertyExtensions"/> class.
        /// </summary>
        static PropertyExtensions()
        {
            // Runs once per AppDomain, before first use, so the SDataObject name map is always
            // filled before any lookup reads it.
            StaticInitialize();
        }

        /// <summary>
        /// Sets each of the given properties on the target object.
        /// </summary>
        /// <param name="properties">The properties to merge.</param>
        /// <param name="target">The target type to which to set the property.</param>
        /// <returns>The target.</returns>
        public static object Merge(this IEnumerable<KeyValuePair<string, object>> properties, object target)
        {
            foreach (var kvp in properties)
            {
                PropertyExtensions.SetPropertyValue(kvp.Key, target, kvp.Value);
            }

            return target;
        }

        /// <summary>
        /// Returns a property value given a compound property name.
        /// </summary>
        /// <param name="compoundProperty">A compound property name indicates that the target type contains multiple level of property syntax eg. Address.City.Name</param>
        /// <param name="target">The target type to which to set the property.</param>
        /// <returns>The value.</returns>
        public static object GetPropertyValue(string compoundProperty, object target)
        {
            return PropertyWorker(false, compoundProperty, target);
        }

        /// <summary>
        /// Sets the value of the property specified by the compound property name.
        /// </summary>
        /// <param name="compoundProperty">A compound property name indicates that the target type contains multiple levels of property syntax eg. Address.City.Name</param>
        /// <param name="target">The target type to which to set the property.</param>
        /// <param name="value">The value.</param>
        public static void SetPropertyValue(string compoundProperty, object target, object value)
        {
            PropertyWorker(true, compoundProperty, target, value);
        }

        /// <summary>
        /// Returns a PropertyInfo object given a target object and property name.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The PropertyInfo object.</returns>
        public static PropertyInfo GetProperty(object target, string propertyName)
        {
            // Lookup order: exact CLR property name, then a case-insensitive DataMember name on
            // the target's type, then the shared SDataObject map. The first hit wins, so a real
            // property shadows a serialized name that matches it.
            Type type = target.GetType();
            PropertyInfo property = type.GetProperty(propertyName);
            if (property == null)
            {
                property = GetPropertyByAttribute(propertyName, type);
            }

            if (property == null)  // check the sdata object properties
            {
                // This fallback ignores the target's type, so the PropertyInfo returned may belong
                // to SDataObject and not to the target; using it on an unrelated type will fail
                // when it is invoked.
                property = GetSDataObjectProperty(propertyName);
            }

            return property;
        }

        /// <summary>
        /// Returns a PropertyInfo object given a property name on a SDataObject.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The PropertyInfo object.</returns>
        public static PropertyInfo GetSDataObjectProperty(string propertyName)
        {
            // Keys are case-sensitive here, unlike GetPropertyByAttribute, so "name" and "Name"
            // can resolve differently depending on which step finds them.
            if (_sdataObjectProperties.ContainsKey(propertyName))
            {
                return _sdataObjectProperties[propertyName];
            }

            return null;
        }

        /// <summary>
        /// Static initializer for the class.
        /// </summary>
        private static void StaticInitialize()
        {
            Type type = typeof(SDataObject);
            _sdataObjectProperties = new Dictionary<string, PropertyInfo>();
            foreach(var p in type.GetProperties())
            {
                // CLR names are written first and always overwrite; a DataMember name is added
                // only when that key is still free, so it can never replace a real property name.
                _sdataObjectProperties[p.Name] = p;
                // Exact type match, not IsAssignableFrom, so attributes derived from
                // DataMemberAttribute are not picked up here. Inherit is false.
                var attribute = p.GetCustomAttributes(false).Where(x => x.GetType() == typeof(System.Runtime.Serialization.DataMemberAttribute)).FirstOrDefault() as System.Runtime.Serialization.DataMemberAttribute;
                // A DataMember without an explicit Name may give a null Name; that case is only
                // safe while ContainsKey accepts the value it is given.
                if (attribute != null && !_sdataObjectProperties.ContainsKey(attribute.Name))
                {
                    _sdataObjectProperties[attribute.Name] = p;
                }
            }
        }

        /// <summary>
        /// Returns a property value given a compound property name.
        /// </summary>
        /// <param name="setProperty">If true the method sets the property.</param>
        /// <param name="compoundProperty">A compound property name indicates that the target type contains multiple level of property syntax eg. Address.City.Name</param>
        /// <param name="target">The target type to which to set the property.</param>
        /// <param name="value">The value.</param>
        /// <returns>The value.</returns>
        private static object PropertyWorker(bool setProperty, string compoundProperty, object target, object value = null)
        {
            if (string.IsNullOrEmpty(compoundProperty) || target == null)
            {
                // An empty path and a null target are both reported as ArgumentNullException, and
                // no parameter name is given.
                throw new ArgumentNullException();
            }

            // For "Address.City.Name" this gives three segments: the first two are walked as
            // intermediate objects and "Name" is read or written on the last one.
            var names = compoundProperty.Split('.');
            var namesLength = names.Length;
            if (namesLength > 1)
            {
                // drill into the target to reach an instance of the final target class
                for (int index = 0; index < namesLength - 1; index++)
                {
                    var name = names[index];
                    var property = PropertyExtensions.GetProperty(target, name);
                    // A segment that cannot be resolved ends the walk and gives null, the same as
                    // an unresolved last segment, and nothing is read or written.
                    if (property == null)
                    {
                        return null; // not found
                    }

                    if (property != null)
                    {
                        var parent = target;
                        target = property.GetValue(target, null);
                        // Null intermediates are created and attached even for a plain get, so
                        // reading a nested path can change the object graph. The property type
                        // needs a public parameterless constructor, and an interface or abstract
                        // type throws.
                        if (target == null)
                        {
                            // the value is null so create a new instance of the value
                            object newInstance = Activator.CreateInstance(property.PropertyType);
                            property.SetValue(parent, newInstance, null);
                            // The value is read back, not reused from newInstance, so a setter
                            // that swaps or wraps the value gives the object that the parent
                            // actually holds.
                            target = property.GetValue(parent, null);
                        }
                    }
                }
            }

            if (target != null)
            {
                var name = names.Last();
                var property = PropertyExtensions.GetProperty(target, name);
                if (property != null)
                {
                    if (setProperty)
                    {
                        // No type conversion is done; the value must already fit the property
                        // type, or SetValue throws.
                        property.SetValue(target, value, null);
                    }

                    // After a set, the value is read back through the getter, so the caller sees
                    // whatever the getter returns.
                    return property.GetValue(target, null);
                }
            }

            // An unresolved last segment gives null, the same as a property whose value is null;
            // callers cannot tell the two apart.
            return null; // not found
        }

        /// <summary>
        /// Gets a PropertyInfo instance for a given attribute name if one exists.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="type">The type.</param>
        /// <returns>The PropertyInfo instance or null.</returns>
        private static PropertyInfo GetPropertyByAttribute(string attributeName, Type type)
        {
            // Inherited DataMember attributes are included here, unlike StaticInitialize. When
            // several properties match, declaration order decides and the first one wins.
            return
            (
                from p in type.GetProperties()
                select new PropertyAttributePair
                (
                    p, 
                    p.GetCustomAttributes(typeof(System.Runtime.Serialization.DataMemberAttribute), true).FirstOrDefault() as System.Runtime.Serialization.DataMemberAttribute
                )
                into e
                where 
                    e.Value != null && 
                    string.Compare(e.Value.Name, attributeName, true) == 0 // ignores case
                select 
                    e.Key
            )
            .FirstOrDefault();
        }
    }
}
