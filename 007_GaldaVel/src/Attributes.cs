using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using GaldaVel.Runtime;
using System.Collections;

namespace GaldaVel
{
    /// <summary>
    /// The Attributes class wraps the standard
    /// .Net Framework dictionary class, and adds IAttributes methods. Attribute names
    /// are compared case-insensitively. The class derives from SerializableObject,
    /// so remoting leases on an instance of Attributes never expire.
    /// </summary>
    public class Attributes : SerializableObject, IAttributes, IReadOnlyAttributes, IEnumerable<KeyValuePair<string, object>>, IEnumerable
    {
        private const string ArgName = "name";
        /// <summary>
        /// The dictionary of attributes
        /// </summary>
        private Dictionary<string, object> _oIdentifierToValue;

        /// <summary>
        /// Initializes a new instance of the Attributes class
        /// </summary>
        public Attributes()
        {
            // InvariantCultureIgnoreCase makes "Name" and "NAME" the same key, whatever the
            // current culture.
            _oIdentifierToValue = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The count of attributes
        /// </summary>
        public int Count
        {
            get { return _oIdentifierToValue.Count; }
        }

        /// <summary>
        /// An indexer that gets and/or sets attribute values by name
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentNullException(ArgName);
                // A missing name throws KeyNotFoundException from the dictionary; use TryGetValue
                // to avoid it.
                return _oIdentifierToValue[name];
            }
            set
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentNullException(ArgName);
                // Setting a name adds it if absent or replaces the value, so there is never a
                // duplicate-key error.
                _oIdentifierToValue[name] = value;
            }
        }

        /// <summary>
        /// Clears the attribute dictionary
        /// </summary>
        public void Clear()
        {
            _oIdentifierToValue.Clear();
        }

        /// <summary>
        /// Removes an attribute
        /// </summary>
        public void Remove(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(ArgName);
            // Removing a name that is absent does nothing and does not throw.
            if (_oIdentifierToValue.ContainsKey(name))
                _oIdentifierToValue.Remove(name);
        }

        /// <summary>
        /// Allows an attribute to be added using collection initializers
        /// </summary>
        public void Add(object o)
        {
            // Any argument that is not a KeyValuePair<string, object> throws InvalidCastException.
            // Unlike the other members, an empty key is not rejected here, and a null key makes
            // the dictionary throw.
            KeyValuePair<string, object> nv =(KeyValuePair<string, object>)o;
            _oIdentifierToValue[nv.Key] = nv.Value;
        }

        /// <summary>
        /// Tries to get a named attribute, returing it as an object value if found
        /// </summary>
        /// <param name="name">The name of the attribute to get</param>
        /// <param name="value">The returned attribute value</param>
        /// <returns>True if the attribute is found, otherwise false</returns>
        public bool TryGetValue(string name, out object value)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(ArgName);
            return _oIdentifierToValue.TryGetValue(name, out value);
        }

        /// <summary>
        /// The generic enumerator
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // The enumerator reads the live dictionary, so changing it during enumeration throws.
            // The dictionary is not synchronised.
            return _oIdentifierToValue.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _oIdentifierToValue.GetEnumerator();
        }
    }
}
