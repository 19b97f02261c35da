/*
 * Maps service-model interfaces to the data-contract classes by copying fields into newly created
 * objects, and every ToContract mapper returns null for null input. The creditor, bank-account
 * array and single-account mappers pass an includeFullBankDetails flag down. Unless that flag is
 * true, MaskBankDetails hides all but the last two characters of each account identifier on the
 * copy. Nested notes, addresses, creditors and accounts are mapped by calling the matching
 * overload. Two ConvertToBaseCurrency overloads turn an amount into base currency by dividing it
 * by the sell rate and rounding to two places.
 */
using System.Collections.Generic;
using System.Linq;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Model.Security.Hashing;
using Sage.IntegratedPayments.Service;
using Sage.IntegratedPayments.Service.Model;
using Sage.IntegratedPayments.Model.Properties;
using ICreditor = Sage.IntegratedPayments.Service.Model.ICreditor;

namespace Sage.IntegratedPayments.Service
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Each mask constant is the number of trailing characters HideStartOfString leaves
        /// visible; the characters before them become MaskBankAccountStringCharacter.
        /// </summary>
        public const int MaskNumbersToKeepAccount = 2;
        public const int MaskNumbersToKeepSortCode = 2;
        public const int MaskNumbersToKeepIban = 2;
        public const int MaskNumbersToKeepBic = 2;
        public const int MaskNumbersToKeepNationalBankId = 2;
        public const char MaskBankAccountStringCharacter = '*';

        /// <summary>
        /// A null array maps to null, and a null element maps to a null entry because the
        /// single-creditor overload returns null for it.
        /// </summary>
        public static Creditor[] ToContract(this ICreditor[] sources, bool includeFullBankDetails = false)
        {
            return sources == null ? null : sources.Select(source => source.ToContract(includeFullBankDetails)).ToArray();
        }

        /// <summary>
        /// Note is passed straight to its mapper, which handles null itself, while the address and
        /// bank accounts are null-checked inline; the masking flag is passed on to the accounts.
        /// </summary>
        public static Creditor ToContract(this ICreditor source, bool includeFullBankDetails = false)
        {
            if (source == null)
            {
                return null;
            }

            // Scalars are copied as they are; the nested note, address and accounts become new
            // contract objects.
            var copy = new Creditor
                           {
                               UUID = source.UUID,
                               ETag = source.ETag,
                               CRN = source.CRN,
                               Status = source.Status,
                               Name = source.Name,
                               Tags = source.Tags,
                               Published = source.Published,
                               Updated = source.Updated,
                               Note = ToContract(source.Note),
                               Type = source.Type,
                               RegisteredAddress = source.RegisteredAddress == null ? null : ToContract(source.RegisteredAddress),
                               BankAccounts = source.BankAccounts == null ? null : ToContract(source.BankAccounts, includeFullBankDetails)
                           };

            return copy;
        }


        /// <summary>
        /// Builds the creditor around the one given account instead of the source's own accounts;
        /// Type is not copied here, so it keeps its default.
        /// </summary>
        public static Creditor ToContract(this ICreditor source, Service.Model.IBankAccount bankAccount, bool includeFullBankDetails = false)
        {
            if (source == null)
            {
                return null;
            }

            // UUID, status, tags and timestamps are copied as in the overload above.
            var copy = new Creditor
                           {
                               UUID = source.UUID,
                               ETag = source.ETag,
                               CRN = source.CRN,
                               Status = source.Status,
                               Name = source.Name,
                               Tags = source.Tags,
                               Published = source.Published,
                               Updated = source.Updated,
                               Note = ToContract(source.Note),
                               RegisteredAddress = source.RegisteredAddress == null ? null : ToContract(source.RegisteredAddress),
                               BankAccounts = new BankAccount[] { ToContract(bankAccount, includeFullBankDetails) }
                           };

            return copy;
        }
        
        /// <summary>
        /// Copies the address fields together with ETag and timestamps; UUID is not set here.
        /// </summary>
        public static PostalAddress ToContract(this Sage.IntegratedPayments.Model.IPostalAddress source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new PostalAddress
                           {
                               FlatNumber = source.FlatNumber,
                               BuildingNumber = source.BuildingNumber,
                               BuildingName = source.BuildingName,
                               Address1 = source.Address1,
                               Address2 = source.Address2,
                               Address3 = source.Address3,
                               Address4 = source.Address4,
                               City = source.City,
                               PostalCode = source.PostalCode,
                               Country = source.Country,
                               Published = source.Published,
                               Updated = source.Updated,
                               ETag = source.ETag
                           };

            return copy;
        }

        /// <summary>
        /// The copy is masked, never the source, so callers holding the source still see full
        /// details; masking is the default.
        /// </summary>
        public static BankAccount ToContract(this Sage.IntegratedPayments.Model.IBankAccount source, bool includeFullBankDetails = false)
        {
            if (source == null)
            {
                return null;
            }

            // Status is copied even though BankAccount does not serialize it as a data member.
            var copy = new BankAccount
                           {
                               UUID = source.UUID,
                               Name = source.Name,
                               AccountNumber = source.AccountNumber,
                               SortCode = source.SortCode,
                               BIC = source.BIC,
                               IBAN = source.IBAN,
                               NationalBankId = source.NationalBankId,
                               CountryCode = source.CountryCode,
                               Currency = source.Currency,
                               AccountType = source.AccountType,
                               Status = source.Status,
                               Published = source.Published,
                               Updated = source.Updated,
                               ETag = source.ETag,
                           };

            // When includeFullBankDetails is true, the copy keeps every field as it was read from
            // the source.
            if (!includeFullBankDetails)
            {
                copy.MaskBankDetails();
            }

            return copy;
        }

        /// <summary>
        /// Each element is cast to Service.Model.IBankAccount before mapping, so an element that
        /// does not implement it throws InvalidCastException; the output keeps the input order.
        /// </summary>
        public static BankAccount[] ToContract(this Sage.IntegratedPayments.Model.IBankAccount[] sources, bool includeFullBankDetails = false)
        {
            if (sources == null)
            {
                return null;
            }

            var bankAccounts = new List<BankAccount>();

            foreach (var source in sources)
            {
                var account = (Service.Model.IBankAccount)source;

                bankAccounts.Add(account.ToContract(includeFullBankDetails));
            }

            return bankAccounts.ToArray();
        }

        /// <summary>
        /// Fixed to the base contract type; the generic overload serves subclasses.
        /// </summary>
        public static CreditTransferTransaction ToContract(this ICreditTransferTransaction source)
        {
            return source.ToContract<CreditTransferTransaction>();
        }

        /// <summary>
        /// Fills any CreditTransferTransaction subtype with the same fields. The creditor is mapped
        /// with the default flag, so its bank details come back masked.
        /// </summary>
        public static T ToContract<T>(this ICreditTransferTransaction source) where T : CreditTransferTransaction, new()
        {
            if (source == null)
            {
                return null;
            }

            // Dates, FX fields and the checksum are copied as they are; only Note and Creditor
            // become new contract objects.
            var copy = new T
            {
                UUID = source.UUID,
                ETag = source.ETag,
                CreditorBankAccountId = source.CreditorBankAccountId,
                Currency = source.Currency,
                Amount = source.Amount,
                Status = source.Status,
                Reference = source.Reference,
                PaymentCompletedDate = source.PaymentCompletedDate,
                Note = ToContract(source.Note),
                Tags = source.Tags,
                CreditorChecksum = source.CreditorChecksum,
                DateToBePaid = source.DateToBePaid,
                AuthorisedDate = source.AuthorisedDate,
                SubmittedDate = source.SubmittedDate,
                Published = source.Published,
                Updated = source.Updated,
                Creditor = source.Creditor == null ? null : source.Creditor.ToContract(),
                FxRate = source.FxRate,
                FxDateApplied = source.FxDateApplied,
                Type = source.Type,
                AmountInBaseCurrency = source.AmountInBaseCurrency,
            };

            return copy;
        }

        /// <summary>
        /// AccountNumber and SortCode are not copied, so reports built here leave them null.
        /// </summary>
        public static FundingPaymentTransactionReport ToContract(this IFundingPaymentTransactionReport source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new FundingPaymentTransactionReport
                           {
                               Amount = source.Amount,
                               Currency = source.Currency,
                               DebtorBankAccountId = source.DebtorBankAccountId,
                               Reference = source.Reference,
                               ValueDate = source.ValueDate,
                               Published = source.Published,
                               Updated = source.Updated,
                               EndToEndIdentifier = source.EndToEndIdentifier,
                               FundingParty = source.FundingParty
                           };

            return copy;
        }

        /// <summary>
        /// Copies the note text, its ParentID link and the resource metadata.
        /// </summary>
        public static Note ToContract(this INote source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new Note
            {
                UUID = source.UUID,
                ETag = source.ETag,
                Text = source.Text,
                ParentID = source.ParentID,
                Published = source.Published,
                Updated = source.Updated,
            };

            return copy;
        }

        /// <summary>
        /// Plain field copy of the dataset, including the debtor name and id.
        /// </summary>
        public static Dataset ToContract(this IDataset source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new Dataset
            {
                UUID = source.UUID,
                ETag = source.ETag,
                DatasetName = source.DatasetName,
                DebtorName = source.DebtorName,
                DebtorId = source.DebtorId,
                Published = source.Published,
                Updated = source.Updated
            };

            return copy;
        }

        /// <summary>
        /// Copies identity, names, description and the Deleted flag only, with no timestamps or
        /// ETag.
        /// </summary>
        public static RatePlan ToContract(this IRatePlan source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new RatePlan
            {
                UUID = source.UUID,
                ExternalId = source.ExternalId,
                Name = source.Name,
                Description = source.Description,
                Deleted = source.Deleted
            };

            return copy;
        }

        /// <summary>
        /// Changes the account in place. Null or empty fields are left alone. For example, an
        /// AccountNumber of 12345678 becomes ******78, and a two-character sort code stays as it
        /// is.
        /// </summary>
        public static void MaskBankDetails(this BankAccount bankAccount)
        {
            if (bankAccount == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(bankAccount.AccountNumber))
            {
                bankAccount.AccountNumber = HideStartOfString(bankAccount.AccountNumber, MaskNumbersToKeepAccount);
            }

            if (!string.IsNullOrEmpty(bankAccount.SortCode))
            {
                bankAccount.SortCode = HideStartOfString(bankAccount.SortCode, MaskNumbersToKeepSortCode);
            }

            if (!string.IsNullOrEmpty(bankAccount.IBAN))
            {
                bankAccount.IBAN = HideStartOfString(bankAccount.IBAN, MaskNumbersToKeepIban);
            }

            if (!string.IsNullOrEmpty(bankAccount.BIC))
            {
                bankAccount.BIC = HideStartOfString(bankAccount.BIC, MaskNumbersToKeepBic);
            }

            if (!string.IsNullOrEmpty(bankAccount.NationalBankId))
            {
                bankAccount.NationalBankId = HideStartOfString(bankAccount.NationalBankId, MaskNumbersToKeepNationalBankId);
            }
        }

        /// <summary>
        /// Builds the whole list at once; a null element yields a null entry, and a null sequence
        /// yields null rather than an empty list.
        /// </summary>
        public static IEnumerable<RateCard> ToContract(this IEnumerable<IRateCard> sources)
        {
            if (sources == null)
            {
                return null;
            }

            var rateCards = new List<RateCard>();

            foreach (var source in sources)
            {
                rateCards.Add(source.ToContract());
            }

            return rateCards;
        }

        /// <summary>
        /// Copies the buy, sell and spot rates, the cutoff, effective date, file name and UUID.
        /// </summary>
        public static RateCard ToContract(this IRateCard source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new RateCard
            {
                BuyRate = source.BuyRate,
                Currency = source.Currency,
                CutoffTime = source.CutoffTime,
                EffectiveDate = source.EffectiveDate,
                Filename = source.Filename,
                SellRate = source.SellRate,
                SpotRate = source.SpotRate,
                UUID = source.UUID
            };

            return copy;
        }

        /// <summary>
        /// Copies only availability and the end of the down time.
        /// </summary>
        public static RateCardState ToContract(this IRateCardState source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new RateCardState
            {
                DownTimeEnd = source.DownTimeEnd,
                IsAvailable = source.IsAvailable
            };

            return copy;
        }

        /// <summary>
        /// Of the rates, a row carries only the sell rate, which is the one ConvertToBaseCurrency
        /// divides by.
        /// </summary>
        public static RateCardRow ToContract(this IRateCardRow source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new RateCardRow
            {
                Currency = source.Currency,
                CutoffTime = source.CutoffTime,
                EffectiveDate = source.EffectiveDate,
                SellRate = source.SellRate,
                Available = source.Available,
            };

            return copy;
        }

        /// <summary>
        /// Divides the amount by the sell rate: 100 at a sell rate of 1.25 gives 80.00, and 100 at
        /// 1.3 gives 76.923…, which rounds to 76.92. decimal.Round rounds midpoints to the even
        /// digit, so 0.125 becomes 0.12. A null row or a zero sell rate throws ArgumentException
        /// before any division.
        /// </summary>
        public static decimal ConvertToBaseCurrency(this IRateCardRow rateCard, decimal amount)
        {
            if (rateCard == null || rateCard.SellRate == 0)
            {
                throw new System.ArgumentException(Resources.RateCardRateIsZero);
            }

            decimal convertedAmount = amount / rateCard.SellRate;

            // return two decimal place rounded to the nearest value
            return decimal.Round(convertedAmount, 2);
        }

        /// <summary>
        /// Same conversion, checks and rounding as the rate-card-row overload, applied to a full
        /// rate card.
        /// </summary>
        public static decimal ConvertToBaseCurrency(this IRateCard rateCard, decimal amount)
        {
            if (rateCard == null || rateCard.SellRate == 0)
            {
                throw new System.ArgumentException(Resources.RateCardRateIsZero);
            }

            decimal convertedAmount = amount / rateCard.SellRate;

            // return two decimal place rounded to the nearest value
            return decimal.Round(convertedAmount, 2);
        }


        #region Private methods
        /// <summary>
        /// Keeps the last numberToKeep characters and left-pads with the mask character back to the
        /// original length, so AB1234 with 2 kept becomes ****34.
        /// </summary>
        private static string HideStartOfString(string value, int numberToKeep)
        {
            var visiblehNumberCount = value.Length - numberToKeep;

            // Strings no longer than the kept count are returned unmasked; a length of 2 with 2
            // kept gives 0 here.
            if (visiblehNumberCount < 1)
            {
                return value;
            }

            // Substring takes the tail from the index just computed, and PadLeft fills the front
            // with asterisks up to the original length.
            var maskedAsString = value.Substring(visiblehNumberCount).PadLeft(value.Length, MaskBankAccountStringCharacter);

            return maskedAsString;
        }
        #endregion
    }
}
