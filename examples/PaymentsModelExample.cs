/*
 * Builds a creditor from positional arguments, using a default for any argument not given. It
 * prints the contract form produced by ToContract and the creditor's checksum, then converts an
 * amount to the base currency with a single EUR rate row.
 */
using System;
using System.Globalization;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Service;

namespace Examples
{
    /// <summary>
    /// payments-model NAME ACCOUNT SORTCODE AMOUNT RATE: builds a creditor, prints its masked contract copy and its
    /// checksum, and converts the amount to the base currency at the sell rate.
    /// </summary>
    public static class PaymentsModelExample
    {
        public static void Run(string[] args)
        {
            var creditor = new Creditor
            {
                UUID = Guid.NewGuid(),
                CRN = "C1",
                Name = args.Length > 0 ? args[0] : "Acme Ltd",
                RegisteredAddress = new PostalAddress { Address1 = "1 High St", City = "Leeds", PostalCode = "LS1 1AA" },
                BankAccounts = new[] { new BankAccount { UUID = Guid.NewGuid(), Name = "Main", AccountNumber = args.Length > 1 ? args[1] : "12345678", SortCode = args.Length > 2 ? args[2] : "123456", Currency = ISO4217.GBP } },
            };

            // The printed account, sort code and city come from the contract copy, not from the
            // creditor. The checksum below is taken from the creditor itself.
            var copy = creditor.ToContract();
            Console.WriteLine("{0}: account {1}, sort code {2}, {3}", copy.Name, copy.BankAccounts[0].AccountNumber, copy.BankAccounts[0].SortCode, copy.RegisteredAddress.City);
            Console.WriteLine("checksum: " + creditor.CreditorChecksum());

            // Amount and rate are parsed with the invariant culture, so "1.20" needs a dot. With
            // no arguments, 150 is converted at 1.20.
            var amount = decimal.Parse(args.Length > 3 ? args[3] : "150", CultureInfo.InvariantCulture);
            var rate = new RateCardRow { Currency = ISO4217.EUR, SellRate = decimal.Parse(args.Length > 4 ? args[4] : "1.20", CultureInfo.InvariantCulture) };
            Console.WriteLine("{0} {1} at {2} = {3} in the base currency", amount, rate.Currency, rate.SellRate, rate.ConvertToBaseCurrency(amount));
        }
    }
}
