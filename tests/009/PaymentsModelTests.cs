/*
 * Tests the payments model helpers on a sample creditor built by Acme. The areas covered are
 * contract copies with masked bank details, checksums, base-currency conversion, the schema's
 * validation patterns and copying of transfer transactions. Checksums depend on the creditor's
 * values, including its UUID, but not on the order of its bank accounts.
 */
using System;
using System.Text.RegularExpressions;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Model.Model.Schema;
using Sage.IntegratedPayments.Model.Security.Hashing;
using Sage.IntegratedPayments.Service;
using Sage.IntegratedPayments.Service.Model;
using Xunit;

namespace Tests.Payments
{
    public class PaymentsModelTests
    {
        /// <summary>
        /// Builds one creditor with a registered address and a single GBP bank account; callers
        /// pass the UUID so that checksum tests can vary it or fix it.
        /// </summary>
        public static Creditor Acme(Guid uuid)
        {
            return new Creditor
            {
                UUID = uuid,
                CRN = "C1",
                Name = "Acme Ltd",
                RegisteredAddress = new PostalAddress { Address1 = "1 High St", City = "Leeds", PostalCode = "LS1 1AA" },
                BankAccounts = new[] { new BankAccount { UUID = new Guid("00000000-0000-0000-0000-000000000002"), Name = "Acme", AccountNumber = "12345678", SortCode = "123456", Currency = ISO4217.GBP } },
            };
        }

        [Fact]
        public void ContractCopiesMaskBankDetailsUnlessAskedNotTo()
        {
            var creditor = Acme(Guid.NewGuid());
            // By default the copy keeps only the last two characters of the account number and
            // sort code: 8 digits become six stars and 78, and 6 digits become four stars and 56.
            var masked = creditor.ToContract();
            Assert.Equal("******78", masked.BankAccounts[0].AccountNumber);
            Assert.Equal("****56", masked.BankAccounts[0].SortCode);
            Assert.Equal("Leeds", masked.RegisteredAddress.City);
            // Passing true keeps the details, and in both cases the original creditor is left
            // untouched.
            Assert.Equal("12345678", creditor.ToContract(true).BankAccounts[0].AccountNumber);
            Assert.Equal("12345678", creditor.BankAccounts[0].AccountNumber);

            // With two characters nothing is masked; with three, the result is one star and the
            // last two.
            var shortOnes = new BankAccount { AccountNumber = "12", SortCode = "123" };
            shortOnes.MaskBankDetails();
            Assert.Equal("12", shortOnes.AccountNumber);
            Assert.Equal("*23", shortOnes.SortCode);
        }

        [Fact]
        public void BankAccountsNameTheirOwnCollection()
        {
            // The collection name must come from the attribute on BankAccount and match the schema
            // constant.
            Assert.Equal(SipsSchema.BankAccountCollectionName, SMECollectionAttribute.GetRootCollection<BankAccount>());
        }

        [Fact]
        public void TheCreditorChecksumHashesItsHashableValues()
        {
            // Checksums are compared with fixed expected strings, so any change in which values
            // are hashed, or how, breaks these lines.
            Assert.Equal("DfD16DLcUBdqnGUchw7q5wrhWDM=", Acme(new Guid("00000000-0000-0000-0000-000000000001")).CreditorChecksum());
            Assert.Equal("2jmj7l5rSw0yVb/vlWAYkK/YBwk=", new object().GetChecksum());
            // Two creditors that differ only in UUID must get different checksums.
            Assert.NotEqual(Acme(new Guid("00000000-0000-0000-0000-000000000001")).CreditorChecksum(), Acme(new Guid("00000000-0000-0000-0000-000000000003")).CreditorChecksum());
            var first = Acme(Guid.Empty);
            var second = Acme(Guid.Empty);
            var other = new BankAccount { UUID = Guid.NewGuid(), AccountNumber = "87654321" };
            // The same two bank accounts in opposite order must give the same checksum.
            first.BankAccounts = new[] { first.BankAccounts[0], other };
            second.BankAccounts = new[] { other, second.BankAccounts[0] };
            Assert.Equal(first.CreditorChecksum(), second.CreditorChecksum());
            // GetChecksum and GetSHA1Hash must give the same result for equivalent input.
            Assert.Equal(new object().GetSHA1Hash(), new object().GetChecksum());
            // HMAC-MD5 with a one-byte key must differ from plain MD5 of the same kind of object.
            Assert.NotEqual(new object().GetMD5Hash(), new object().GetHMACMD5KeyedHash(new byte[] { 1 }));
        }

        [Fact]
        public void AmountsConvertToTheBaseCurrencyByTheSellRate()
        {
            // The amount is divided by the sell rate: 150 / 1.20 = 125.00.
            Assert.Equal(125.00m, new RateCardRow { SellRate = 1.20m }.ConvertToBaseCurrency(150));
            // A zero rate is refused with an ArgumentException whose message names zero, and a
            // null row also throws ArgumentException.
            var zero = Assert.Throws<ArgumentException>(() => new RateCardRow { SellRate = 0 }.ConvertToBaseCurrency(150));
            Assert.Contains("zero", zero.Message);
            Assert.Throws<ArgumentException>(() => ((RateCardRow)null).ConvertToBaseCurrency(150));
        }

        /// <summary>
        /// Each case says whether the text must match the schema pattern; Regex.IsMatch accepts a
        /// match anywhere in the text unless the pattern anchors it.
        /// </summary>
        [Theory]
        [InlineData(SipsSchema.UkMobileOrForeignNumberRegularExpression, "07123456789", true)]
        [InlineData(SipsSchema.UkMobileOrForeignNumberRegularExpression, "+441234567890", false)]
        [InlineData(SipsSchema.BankSafeTextRegularExpression, "A-1 (x)", true)]
        [InlineData(SipsSchema.BankSafeTextRegularExpression, "QTA", false)]
        [InlineData(SipsSchema.DirectorNumberRegularExpression, "AB1234567", true)]
        [InlineData(SipsSchema.DirectorNumberRegularExpression, "AB123456", false)]
        [InlineData(SipsSchema.SafeNoteText, "a;b", false)]
        [InlineData(SipsSchema.SafeNoteText, "Paid (late), £5?", true)]
        public void SchemaPatternsAcceptAndReject(string pattern, string text, bool matches)
        {
            Assert.Equal(matches, Regex.IsMatch(text, pattern));
        }

        [Fact]
        public void TransferCopiesKeepTheirTypeAndExchangeDate()
        {
            var transfer = new CreditTransferTransaction { Type = CreditTransferTransactionType.Refund, FxRate = 1.1m, FxDateApplied = new DateTime(2024, 3, 1) };
            // Copying through the interface must keep the transfer type, the exchange rate and the
            // date it was applied.
            var copy = ((ICreditTransferTransaction)transfer).ToContract();
            Assert.Equal(CreditTransferTransactionType.Refund, copy.Type);
            Assert.Equal(1.1m, copy.FxRate);
            Assert.Equal(new DateTime(2024, 3, 1), copy.FxDateApplied);
        }
    }
}
