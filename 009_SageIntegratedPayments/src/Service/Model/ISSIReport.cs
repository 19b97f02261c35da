/*
 * One row of a dated SSI report file, holding the settable bank account details for that row.
 */
using System;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service.Model
{
    /// <summary>
    /// interface for SSI Report. 
    /// </summary>
    public interface ISSIReport
    {
        string Filename { get; set; }
        /// <summary>
        /// Filename and RowNumber together locate the row within its source file.
        /// </summary>
        int RowNumber { get; set; }
        DateTime FileDate { get; set; }
        string Name { get; set; }
        ISO4217 Currency { get; set; }
        string SortCode { get; set; }
        string BIC { get; set; }
        string ReferenceNumber { get; set; }
        string AccountNumber { get; set; }
        string IBAN { get; set; }
        string BankBranchAddress { get; set; }
        string DemandDepositAccount { get; set; }
        string BankInternalAccountNumber { get; set; }
        string AccountHolderInformation { get; set; }
        SSIAccountStatus AccountStatus { get; set; }
        DateTime OpeningDate { get; set; }
        /// <summary>
        /// ClosureDate is nullable while OpeningDate is not, so an account without a closure date
        /// holds null here.
        /// </summary>
        DateTime? ClosureDate { get; set; }
    }
}
