using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.SData.Expressions;

namespace Tests.SData
{
    /// <summary>
    /// An expression environment of named fields and no functions, as a caller of the expression library brings.
    /// </summary>
    public class FieldEnvironment : IExpressionEnvironment, IDataFields, IFunctions
    {
        private readonly Dictionary<string, IDataField> _fields = new Dictionary<string, IDataField>(StringComparer.OrdinalIgnoreCase);

        public FieldEnvironment Add(string name, object value)
        {
            _fields[name] = new Field { Name = name, Value = value, Type = value.GetType() };
            return this;
        }

        public IDataFields Fields { get { return this; } }

        public IFunctions Functions { get { return this; } }

        public IDataField this[string name] { get { return _fields[name]; } }

        bool IDataFields.Contains(string name) { return _fields.ContainsKey(name); }

        IEnumerator<IDataField> IEnumerable<IDataField>.GetEnumerator() { return _fields.Values.GetEnumerator(); }

        IFunction IFunctions.this[string name, Type[] paramTypes] { get { throw new KeyNotFoundException("The function '" + name + "' does not exist."); } }

        IFunction[] IFunctions.this[string name] { get { return new IFunction[0]; } }

        bool IFunctions.Contains(string name, Type[] paramTypes) { return false; }

        bool IFunctions.Contains(string name) { return false; }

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
