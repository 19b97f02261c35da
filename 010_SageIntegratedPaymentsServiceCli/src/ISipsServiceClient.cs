/*
 * Declares the calls an application makes to the payments service: reading and writing creditors
 * and credit transfer transactions, reading funding payment transaction reports, datasets and the
 * current rate card, and linking the application to a dataset. Reads of creditors, transactions
 * and reports come as overload families that add a QueryParameters filter, a CancellationToken, a
 * fromDate with an out watermark, or a startIndex and pageSize page. Writes come in two shapes:
 * one passing the model interface, and one passing the SDataObjectT wrapper around the concrete
 * model type, often with a cancellable variant.
 */
namespace Sage.IntegratedPayments.Service.Client
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using GaldaVel.SData;
    using Sage.IntegratedPayments.Service.Model;
    /// <summary>
    /// Sips client interface
    /// </summary>
    /// <remarks>This interface allows the isolation of the the service client
    /// from the application as well as providing better testability.</remarks>
    public interface ISipsServiceClient
    {
        /// <summary>
        /// Supplies the authorisation header, dataset Guid and application identifier in one call;
        /// the header alone can later be read or replaced through AuthorizationHeader.
        /// </summary>
        void Initialise(String authorisationHeader, Guid datasetId, string applicationIdentifier);
        /// <summary>
        /// Authorisation Header.
        /// </summary>
        /// <value>
        /// The Basic Authorisation header.
        /// </value>
        String AuthorizationHeader { get; set; }
        /// <summary>
        /// Fetches one creditor by Guid; the next overload adds a QueryParameters argument to shape
        /// the request.
        /// </summary>
        ICreditor GetCreditor(Guid creditorId);
        ICreditor GetCreditor(Guid creditorId, QueryParameters query);
        IEnumerable<ICreditor> GetCreditors(QueryParameters query);
        IEnumerable<ICreditor> GetCreditors(CancellationToken cancel);
        /// <summary>
        /// Because C# iterator methods cannot have out parameters, an implementation of any out
        /// watermark overload must assign the watermark before returning, so its value is fixed
        /// when the call returns rather than when the sequence is enumerated.
        /// </summary>
        IEnumerable<ICreditor> GetCreditors(CancellationToken cancel, out DateTime watermark);
        IEnumerable<ICreditor> GetCreditors(CancellationToken cancel, DateTime fromDate, out DateTime watermark);
        IEnumerable<ICreditor> GetCreditors(QueryParameters query, CancellationToken cancel, DateTime fromDate, out DateTime watermark);
        IEnumerable<ICreditor> GetCreditors();
        IEnumerable<ICreditor> GetCreditors(out DateTime watermark);
        IEnumerable<ICreditor> GetCreditors(QueryParameters query, out DateTime watermark);
        /// <summary>
        /// Pages by position, with startIndex and pageSize; this creditor form has no fromDate or
        /// watermark.
        /// </summary>
        IEnumerable<ICreditor> GetCreditors(int startIndex, int pageSize);
        ICreditor PostCreditor(ICreditor creditor);
        /// <summary>
        /// Takes and returns the SDataObjectT wrapper around the concrete Creditor rather than
        /// ICreditor.
        /// </summary>
        SDataObjectT<Creditor> PostCreditor(SDataObjectT<Creditor> creditor);
        SDataObjectT<Creditor> PostCreditor(SDataObjectT<Creditor> creditor, CancellationToken cancel);
        /// <summary>
        /// Posts a whole SDataObjectCollection of creditors in one call, with or without a
        /// CancellationToken.
        /// </summary>
        SDataObjectCollection<Creditor> PostCreditors(SDataObjectCollection<Creditor> creditors);
        SDataObjectCollection<Creditor> PostCreditors(SDataObjectCollection<Creditor> creditors, CancellationToken cancel);
        ICreditor PutCreditor(ICreditor creditor);
        SDataObjectT<Creditor> PutCreditor(SDataObjectT<Creditor> creditor, CancellationToken cancel);
        ICreditTransferTransaction GetCreditTransferTransaction(Guid transactionId);
        ICreditTransferTransaction GetCreditTransferTransaction(Guid transactionId, QueryParameters query);
        ICreditTransferTransaction GetCreditTransferTransaction(Guid transactionId, QueryParameters query, CancellationToken cancel);
        ICreditTransferTransaction PostCreditTransferTransaction(ICreditTransferTransaction transaction);
        SDataObjectT<CreditTransferTransaction> PostCreditTransferTransaction(SDataObjectT<CreditTransferTransaction> transaction);
        SDataObjectT<CreditTransferTransaction> PostCreditTransferTransaction(SDataObjectT<CreditTransferTransaction> transaction, CancellationToken cancel);
        ICreditTransferTransaction PutCreditTransferTransaction(ICreditTransferTransaction transaction);
        SDataObjectT<CreditTransferTransaction> PutCreditTransferTransaction(SDataObjectT<CreditTransferTransaction> transferRequest, CancellationToken cancel);
        /// <summary>
        /// The transaction reads mirror the creditor ones, and also offer a fromDate filter without
        /// an out watermark.
        /// </summary>
        IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions();
        IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(QueryParameters query, CancellationToken cancel);
        IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(QueryParameters query, CancellationToken cancel, DateTime fromDate, out DateTime watermark);
        IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(CancellationToken cancel);
        IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(CancellationToken cancel, DateTime fromDate);
        IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(CancellationToken cancel, DateTime fromDate, out DateTime watermark);
        IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(QueryParameters query);
        IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(int startIndex, int pageSize);
        IEnumerable<IDataset> GetMyDatasets();
        IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(QueryParameters query, CancellationToken cancel);
        IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(QueryParameters query, CancellationToken cancel, DateTime fromDate, out DateTime watermark);
        IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(CancellationToken cancel);
        IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(CancellationToken cancel, DateTime fromDate, out DateTime watermark);
        IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports();
        IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(QueryParameters query);
        IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(int startIndex, int pageSize);
        /// <summary>
        /// Only the report reads combine startIndex and pageSize paging with fromDate and an out
        /// watermark.
        /// </summary>
        IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(int startIndex, int pageSize, DateTime fromDate, out DateTime watermark);
        ICurrentRateCard GetCurrentRateCard();
        /// <summary>
        /// Both association calls take no arguments and report their outcome as a Boolean.
        /// </summary>
        Boolean AssociateAppWithDataset();
        Boolean DisassociateAppFromDataset();
    }
}
