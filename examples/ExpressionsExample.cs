using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GaldaVel.SData.Expressions;
using GaldaVel.SData.Linq;

namespace Examples
{
    public class Person
    {
        public string Name { get; set; }

        public int Age { get; set; }
    }

    /// <summary>
    /// expressions FILTER [name=value …]: parses the filter, prints its tree and text, evaluates it against the fields
    /// given, and filters a few people (Name, Age) with the LINQ converter.
    /// </summary>
    public static class ExpressionsExample
    {
        public static void Run(string[] args)
        {
            var text = args.Length > 0 ? args[0] : "Age gt 30 and Name like 'a%'";
            var tree = ExpressionLibrary.Parse(text);
            Print(tree, "");
            Console.WriteLine("text: " + tree);

            var environment = new Fields();
            foreach (var pair in args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)))
                environment.Set(pair[0], Value(pair[1]));
            if (args.Length > 1)
            {
                tree.CheckTypes(environment);
                Console.WriteLine("value: " + tree.Evaluate(environment));
            }

            var people = new[] { new Person { Name = "Bob", Age = 25 }, new Person { Name = "Ann", Age = 40 }, new Person { Name = "Amy", Age = 33 } };
            var converter = new LinqExpressionConverter();
            var body = converter.Convert(tree, typeof(Person));
            var predicate = System.Linq.Expressions.Expression.Lambda<Func<Person, bool>>(body, converter.ParamExpression);
            Console.WriteLine("people: " + string.Join(", ", people.AsQueryable().Where(predicate).Select(p => p.Name + " " + p.Age)));
        }

        private static void Print(IExpression node, string indent)
        {
            Console.WriteLine("{0}{1} {2}", indent, node.GetType().Name, node is LiteralExpression || node is FieldExpression ? node.ToString() : "");
            foreach (var child in node.Children)
                Print(child, indent + "  ");
        }

        private static object Value(string text)
        {
            int i;
            double d;
            bool b;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            if (bool.TryParse(text, out b)) return b;
            return text;
        }

        /// <summary>
        /// The fields the expression is evaluated against; no functions.
        /// </summary>
        private class Fields : IExpressionEnvironment, IDataFields, IFunctions
        {
            private readonly Dictionary<string, IDataField> _fields = new Dictionary<string, IDataField>(StringComparer.OrdinalIgnoreCase);

            public void Set(string name, object value) { _fields[name] = new Field { Name = name, Value = value, Type = value.GetType() }; }

            IDataFields IExpressionEnvironment.Fields { get { return this; } }
            IFunctions IExpressionEnvironment.Functions { get { return this; } }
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
}
