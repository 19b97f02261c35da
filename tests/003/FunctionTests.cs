/*
 * Exercises the expression functions against an example environment that holds ledger values:
 * rounding, financial periods, ledger sums, pricing, currency conversion and library registration.
 * Each expected value is traced in the comments from the environment or the arguments given.
 */
using System;
using System.IO;
using System.Linq;
using Examples;
using Sage.Expressions.Line50;
using Sage.Intergration.SagePay.Payments;
using Xunit;

namespace Tests.SmallParts
{
    public class FunctionTests
    {
        /// <summary>
        /// Sets up financial year 2023 starting in month 10, 100 brought forward, 5 future, month i
        /// balance i and month i budget 10 times i.
        /// </summary>
        private static ExampleEnvironment Ledger()
        {
            var env = new ExampleEnvironment().Set("COMPANY.FINANCIAL_YEAR", 2023).Set("COMPANY.START_MONTH", 10)
                .Set("NOMINAL_LEDGER.BALANCE_BF", 100.0).Set("NOMINAL_LEDGER.BALANCE_FUTURE", 5.0);
            for (var i = 1; i <= 12; i++)
                env.Set("NOMINAL_LEDGER.BALANCE_MTH" + i, (double)i).Set("NOMINAL_LEDGER.BUDGET_MTH" + i, 10.0 * i);
            return env;
        }

        [Fact]
        public void RoundersRoundToAMultipleInTheirDirection()
        {
            // A second argument of 0 or 1 rounds 12.34 up to 12.35, the next multiple of 0.05, and
            // 2 rounds it down to 12.3.
            Assert.Equal(12.35, Rounder.CreateRounder(1, 0, 0.05, 0).Round(12.34), 9);
            Assert.Equal(12.35, Rounder.CreateRounder(1, 1, 0.05, 0).Round(12.34), 9);
            Assert.Equal(12.3, Rounder.CreateRounder(1, 2, 0.05, 0).Round(12.34), 9);
            // The last argument is added after rounding, so 12.5 goes up to 13 and then drops to
            // 12.99.
            Assert.Equal(12.99, Rounder.CreateRounder(1, 1, 1, -0.01).Round(12.5), 9);
            // Rounding -2.5 up to a multiple of 1 gives -2, toward positive infinity and not away
            // from zero.
            Assert.Equal(-2, Rounder.CreateRounder(1, 1, 1, 0).Round(-2.5), 9);
            // A multiple of 0 leaves the value as it is.
            Assert.Equal(3.14159, Rounder.CreateRounder(1, 1, 0, 0).Round(3.14159), 9);
            // Direction 7 is expected to round 12.39 down to 12.3.
            Assert.Equal(12.3, Rounder.CreateRounder(1, 7, 0.1, 0).Round(12.39), 9);
        }

        [Fact]
        public void PeriodsBecomeDatesOfTheFinancialYear()
        {
            var period = new Period();
            var env = Ledger();
            // With the year starting in month 10 of 2023, period 5 falls on 1 February 2024; the
            // two-argument form throws for period 13.
            Assert.Equal(new DateTime(2024, 2, 1), period.DateFromPeriod(env, 5));
            Assert.Throws<ArgumentOutOfRangeException>(() => period.DateFromPeriod(env, 13));
            // Passing year 2024 moves to the year that starts in month 10 of 2024, and true asks
            // for the month's last day, 28 February 2025.
            Assert.Equal(new DateTime(2025, 2, 28), period.DateFromPeriod(env, 5, 2024, true));
            // When a year is passed, period 0 maps to 1 January 1980 and period 13 to 31 December
            // 2099, not to an error.
            Assert.Equal(new DateTime(1980, 1, 1), period.DateFromPeriod(env, 0, 2024, false));
            Assert.Equal(new DateTime(2099, 12, 31), period.DateFromPeriod(env, 13, 2024, false));
            Assert.Equal(new DateTime(2025, 2, 1), period.DateFromPeriod(env, 5, 2024));
        }

        [Fact]
        public void LedgerSumsTakeBroughtForwardAndFutureOnlyForBalances()
        {
            var period = new Period();
            var env = Ledger();
            // Periods 0 to 13 of the balance add the brought forward and future values to the
            // months: 100 + 78 + 5 = 183.
            Assert.Equal(183, period.PeriodAggregate(env, "NOMINAL_LEDGER.BALANCE_MTH", 0, 13));
            // Periods 1 to 3 are months only: 1 + 2 + 3 = 6.
            Assert.Equal(6, period.PeriodAggregate(env, "NOMINAL_LEDGER.BALANCE_MTH", 1, 3));
            // The budget takes only its months, 10 times 78 = 780, with nothing brought forward or
            // in the future.
            Assert.Equal(780, period.PeriodAggregate(env, "NOMINAL_LEDGER.BUDGET_MTH", 0, 13));
            Assert.Equal(4, period.PeriodValue(env, "NOMINAL_LEDGER.BALANCE_MTH", 4));
        }

        [Fact]
        public void PricesFollowTheirPricingMethod()
        {
            var prices = new Prices();
            var rounder = Rounder.CreateRounder(1, 1, 0.01, 0);
            // The first argument selects the pricing method; with the same other arguments,
            // methods 2, 4, 5 and 6 give 45, 22, 25 and 55.
            Assert.Equal(45, prices.CalculatePrice(2, 10, 1, 20, 50, false, 0, 2, rounder), 9);
            Assert.Equal(22, prices.CalculatePrice(4, 10, 1, 20, 50, false, 0, 2, rounder), 9);
            Assert.Equal(25, prices.CalculatePrice(5, 5, 1, 20, 50, false, 0, 2, rounder), 9);
            Assert.Equal(55, prices.CalculatePrice(6, 10, 1, 20, 50, false, 0, 2, rounder), 9);
            Assert.Equal(0, prices.CalculatePrice(3, 8, 1, 20, 5, false, 0, 2, rounder), 9);
            // With no rounder, 12.345 comes back as 12.34 at the 2 places passed.
            Assert.Equal(12.34, prices.CalculatePrice(0, 12.345, 1, 20, 50, false, 0, 2, null), 9);
            Assert.Equal(60, prices.CalculatePrice(1, 0, 1.2, 20, 50, false, 0, 2, rounder), 9);
            // With true as the sixth argument, the price passed after it, 9.99, is returned.
            Assert.Equal(9.99, prices.CalculatePrice(1, 0, 1, 20, 50, true, 9.99, 2, rounder), 9);
            // With the added true argument, the customer list price is 72 where CalculatePrice
            // gave 60 for the same values.
            Assert.Equal(72, prices.CalculateCustomerListPrice(1, 0, 1.2, 20, 50, false, 0, 2, true, rounder), 9);
        }

        [Fact]
        public void ForeignAmountsConvertByTheRate()
        {
            Assert.Equal(120, ForeignCurrency.BaseToForeign(1.2, 100), 9);
            Assert.Equal(100, ForeignCurrency.ForeignToBase(1.2, 120), 9);
            // A rate of 0 leaves the amount unchanged and does not divide by zero.
            Assert.Equal(120, ForeignCurrency.ForeignToBase(0, 120), 9);
        }

        [Fact]
        public void TheLibraryRegistersItselfOnceAndDropsMissingEntries()
        {
            // The file starts with one entry naming a dll that does not exist.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "expression-libraries.txt");
            File.WriteAllText(file, "/nowhere/missing.dll\n");
            try
            {
                Assert.True(new Registration().Register());
                // A second registration still succeeds, and only one library, from the test
                // assembly, is registered.
                Assert.True(new Registration().Register());
                var registered = ExpressionLibraryRegistry.Current.Registered.Single();
                Assert.Same(typeof(Registration).Assembly, registered.Type.Assembly);
                // After both registrations the file holds exactly one line.
                Assert.Single(File.ReadAllLines(file));
            }
            finally
            {
                // The file is deleted so that later runs start without it.
                File.Delete(file);
            }
        }
    }
}
