/*
 * Calls a handful of ledger functions directly, with an ExampleEnvironment supplying the fields a
 * host record would hold. The environment is filled with company settings, brought-forward and
 * future balances and twelve monthly balances. The name=value arguments are applied last, so they
 * replace any same-named field because Set overwrites.
 */
using System;
using System.Globalization;
using System.Linq;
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

            var env = new ExampleEnvironment();
            env.Set("COMPANY.FINANCIAL_YEAR", 2023);
            env.Set("COMPANY.START_MONTH", 10);
            env.Set("NOMINAL_LEDGER.BALANCE_BF", 100.0);
            env.Set("NOMINAL_LEDGER.BALANCE_FUTURE", 5.0);
            for (var i = 1; i <= 12; i++)
                env.Set("NOMINAL_LEDGER.BALANCE_MTH" + i, (double)i);
            foreach (var pair in args.Select(a => a.Split(new[] { '=' }, 2)))
                env.Set(pair[0], double.Parse(pair[1], CultureInfo.InvariantCulture));

            var rounder = Rounder.CreateRounder(1, 1, 0.05, 0);
            Console.WriteLine("round 12.34 to 0.05: " + rounder.Round(12.34));
            var period = new Period();
            Console.WriteLine("period 5 starts: {0:yyyy-MM-dd}", period.DateFromPeriod(env, 5));
            Console.WriteLine("balance b/f to future: " + period.PeriodAggregate(env, "NOMINAL_LEDGER.BALANCE_MTH", 0, 13));
            Console.WriteLine("price, cost 20 plus 10%: " + new Prices().CalculatePrice(4, 10, 1, 20, 50, false, 0, 2, Rounder.CreateRounder(1, 1, 0.01, 0)));
            Console.WriteLine("100 at rate 1.2: " + ForeignCurrency.BaseToForeign(1.2, 100));
        }
    }
}
