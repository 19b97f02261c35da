/*
 * Supplies an in-memory environment for expression checking and evaluation. Set stores named
 * values in a case-insensitive dictionary, and the explicit interface members expose this same
 * object as both the field set and the function set. Fields are looked up by name during
 * CheckTypes and Evaluate. No function is ever found, so a filter that calls one cannot resolve
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.SData.Expressions;

namespace Examples
{
    /// <summary>
    /// The host's part for the expression examples and tests: an environment of named fields and no functions.
    /// </summary>
    public class ExampleEnvironment : IExpressionEnvironment, IDataFields, IFunctions
    {
        /// <summary>
        /// Case-insensitive, so "age" and "Age" name one field, and a later Set replaces an earlier
        /// one.
        /// </summary>
        private readonly Dictionary<string, IDataField> _fields = new Dictionary<string, IDataField>(StringComparer.OrdinalIgnoreCase);

        public ExampleEnvironment Set(string name, object value)
        {
            // The field's type is taken from the value itself, so a null value throws here.
            // Returning this lets calls be chained.
            _fields[name] = new Field { Name = name, Value = value, Type = value.GetType() };
            return this;
        }

        public bool Any() { return _fields.Count > 0; }

        IDataFields IExpressionEnvironment.Fields { get { return this; } }
        IFunctions IExpressionEnvironment.Functions { get { return this; } }
        /// <summary>
        /// A name that is not held throws KeyNotFoundException from the dictionary.
        /// </summary>
        IDataField IDataFields.this[string name] { get { return _fields[name]; } }
        bool IDataFields.Contains(string name) { return _fields.ContainsKey(name); }
        IFunction IFunctions.this[string name, Type[] paramTypes] { get { throw new KeyNotFoundException(name); } }
        IFunction[] IFunctions.this[string name] { get { return new IFunction[0]; } }
        bool IFunctions.Contains(string name, Type[] paramTypes) { return false; }
        bool IFunctions.Contains(string name) { return false; }
        IEnumerator<IDataField> IEnumerable<IDataField>.GetEnumerator() { return _fields.Values.GetEnumerator(); }
        IEnumerator<IFunction> IEnumerable<IFunction>.GetEnumerator() { return Enumerable.Empty<IFunction>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _fields.Values.GetEnumerator(); }

        private class Field : IDataField
        {
            public string Name { get; set; }
            public Type Type { get; set; }
            public object Value { get; set; }
            public bool ReadOnly { get { return false; } }
            public string Description { get { return Name; } }
        }
    }
}
