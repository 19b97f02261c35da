using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GaldaVel.SData.Expressions;
using Sage.Expressions.Line50;

namespace Examples
{
    /// <summary>
    /// functions [FIELD=VALUE …]: plays the host's part: registers the function library, builds an environment of
    /// company and ledger fields (the arguments override them) and calls the functions.
    /// </summary>
    public static class FunctionsExample
    {
        public static void Run(string[] args)
        {
            Console.WriteLine("registered: " + new Registration().Register());

            var fields = new Dictionary<string, object> { { "COMPANY.FINANCIAL_YEAR", 2023 }, { "COMPANY.START_MONTH", 10 }, { "NOMINAL_LEDGER.BALANCE_BF", 100.0 }, { "NOMINAL_LEDGER.BALANCE_FUTURE", 5.0 } };
            for (var i = 1; i <= 12; i++)
                fields["NOMINAL_LEDGER.BALANCE_MTH" + i] = (double)i;
            foreach (var pair in args.Select(a => a.Split(new[] { '=' }, 2)))
                fields[pair[0]] = double.Parse(pair[1], CultureInfo.InvariantCulture);
            var env = new Host(fields);

            var rounder = Rounder.CreateRounder(1, 1, 0.05, 0);
            Console.WriteLine("round 12.34 to 0.05: " + rounder.Round(12.34));
            var period = new Period();
            Console.WriteLine("period 5 starts: {0:yyyy-MM-dd}", period.DateFromPeriod(env, 5));
            Console.WriteLine("balance b/f to future: " + period.PeriodAggregate(env, "NOMINAL_LEDGER.BALANCE_MTH", 0, 13));
            Console.WriteLine("price, cost 20 plus 10%: " + new Prices().CalculatePrice(4, 10, 1, 20, 50, false, 0, 2, Rounder.CreateRounder(1, 1, 0.01, 0)));
            Console.WriteLine("100 at rate 1.2: " + ForeignCurrency.BaseToForeign(1.2, 100));
        }

        /// <summary>
        /// The host's environment: named fields, no functions.
        /// </summary>
        private class Host : IExpressionEnvironment, IDataFields
        {
            private readonly Dictionary<string, object> _fields;

            public Host(Dictionary<string, object> fields) { _fields = fields; }

            public IDataFields Fields { get { return this; } }
            public IFunctions Functions { get { return null; } }
            public IDataField this[string name] { get { return new Field { Name = name, Value = _fields[name] }; } }
            public bool Contains(string name) { return _fields.ContainsKey(name); }
            public IEnumerator<IDataField> GetEnumerator() { return _fields.Keys.Select(k => this[k]).GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

            private class Field : IDataField
            {
                public string Name { get; set; }
                public Type Type { get { return Value == null ? typeof(object) : Value.GetType(); } }
                public object Value { get; set; }
                public bool ReadOnly { get { return true; } }
                public string Description { get { return Name; } }
            }
        }
    }
}
