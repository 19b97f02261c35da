/*
 * Parses a filter string into an expression tree, prints the tree indented by depth and then its
 * text form, and uses the tree in two ways. First it is evaluated against an ExampleEnvironment
 * filled from name=value arguments. Then LinqExpressionConverter turns it into a predicate over
 * Person that filters an in-memory list. Values typed on the command line become int, double, bool
 * or string through Value, and that choice decides the field types CheckTypes sees.
 */
using System;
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

            var environment = new ExampleEnvironment();
            // Split with a limit of two keeps any later '=' signs in the value. An argument with
            // no '=' has no second part and throws here.
            foreach (var pair in args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)))
                environment.Set(pair[0], Value(pair[1]));
            if (environment.Any())
            {
                // Types are checked against the given fields before evaluating, and both steps run
                // only when at least one field was given.
                tree.CheckTypes(environment);
                Console.WriteLine("value: " + tree.Evaluate(environment));
            }

            var people = new[] { new Person { Name = "Bob", Age = 25 }, new Person { Name = "Ann", Age = 40 }, new Person { Name = "Amy", Age = 33 } };
            try
            {
                var converter = new LinqExpressionConverter();
                var body = converter.Convert(tree, typeof(Person));
                // The lambda must use the converter's own parameter, because that is the one the
                // converted body refers to.
                var predicate = System.Linq.Expressions.Expression.Lambda<Func<Person, bool>>(body, converter.ParamExpression);
                Console.WriteLine("people: " + string.Join(", ", people.AsQueryable().Where(predicate).Select(p => p.Name + " " + p.Age)));
            }
            catch (MissingFieldException e)
            {
                // A filter that names a field Person lacks lands here instead of ending the run.
                // Bob, aged 25, would fail "Age gt 30" whatever the name test gives.
                Console.WriteLine("people: a person (Name, Age) has no field " + e.Message);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, adding two spaces of indent per level. Only literal and
        /// field nodes print their text.
        /// </summary>
        private static void Print(IExpression node, string indent)
        {
            Console.WriteLine("{0}{1} {2}", indent, node.GetType().Name, node is LiteralExpression || node is FieldExpression ? node.ToString() : "");
            foreach (var child in node.Children)
                Print(child, indent + "  ");
        }

        /// <summary>
        /// The first parse that succeeds wins: "30" becomes int 30, "30.5" becomes double 30.5,
        /// "true" becomes a bool, and anything else stays a string.
        /// </summary>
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
    }
}
