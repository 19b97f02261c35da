/*
 * Drives a payments service client end to end. It posts two creditors and a credit transfer, then
 * reads back the creditors with their watermark, the caller's datasets and the current rate card.
 * A single client holds the URL, authorization header, dataset and application name, and every
 * call goes through it.
 */
using System;
using System.Linq;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Service;
using Sage.IntegratedPayments.Service.Client;
using Sage.IntegratedPayments.Service.Model;

namespace Examples
{
    /// <summary>
    /// payments URL DATASET: against the payments service at URL (e.g. the stand-in server's
    /// http://127.0.0.1:8080/sdata/sips), posts two creditors and a payment to the dataset, then prints them listed
    /// back, the watermark, the datasets and the current rate card.
    /// </summary>
    public static class PaymentsExample
    {
        public static void Run(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/sdata/sips";
            // A dataset argument that is not a valid GUID makes the Guid constructor throw.
            var dataset = new Guid(args.Length > 1 ? args[1] : "0f8fad5b-d9cb-469f-a165-70867728950e");
            var client = new SIPSServiceClient(url, "Bearer example", dataset, "ExampleApp");

            foreach (var name in new[] { "Acme Ltd", "Bolt plc" })
            {
                // The CRN is the name's first four letters upper-cased, giving "ACME" and "BOLT",
                // so each name needs at least four characters. Each creditor gets one GBP bank
                // account with a fresh UUID.
                client.PostCreditor(new Creditor
                {
                    CRN = name.Substring(0, 4).ToUpperInvariant(),
                    Name = name,
                    RegisteredAddress = new PostalAddress { Address1 = "1 High St", City = "Leeds", PostalCode = "LS1 1AA" },
                    BankAccounts = new[] { new BankAccount { UUID = Guid.NewGuid(), Name = name, AccountNumber = "12345678", SortCode = "123456", Currency = ISO4217.GBP } },
                });
            }

            var payment = client.PostCreditTransferTransaction((ICreditTransferTransaction)new CreditTransferTransaction { Amount = 10.00m, Currency = ISO4217.GBP, Reference = "INV1" });
            Console.WriteLine("payment {0}: {1} {2} {3}", payment.UUID, payment.Amount, payment.Currency, payment.Type);

            DateTime watermark;
            // The watermark is filled when GetCreditors returns, and ToList reads all creditors
            // before printing. The print line assumes each creditor has at least one bank account.
            foreach (var creditor in client.GetCreditors(out watermark).ToList())
                Console.WriteLine("creditor {0}: {1}, account {2}", creditor.UUID, creditor.Name, creditor.BankAccounts[0].AccountNumber);
            Console.WriteLine("watermark: {0:o}", watermark);

            foreach (var set in client.GetMyDatasets())
                Console.WriteLine("dataset {0}: {1}", set.UUID, set.DatasetName);

            var card = client.GetCurrentRateCard();
            // Every rate converts the same 100 units, so the printed results can be compared
            // directly across currencies.
            foreach (var rate in card.Rates)
                Console.WriteLine("rate {0}: sell {1}; 100 {0} = {2} in the base currency", rate.Currency, rate.SellRate, rate.ConvertToBaseCurrency(100));
        }
    }
}
