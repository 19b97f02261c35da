using GaldaVel.SData;
using GaldaVel.Threading;
using Sage.IntegratedPayments.Service.Client.Extensions;
using Sage.IntegratedPayments.Service.Client.Properties;
using Sage.IntegratedPayments.Service.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Sage.IntegratedPayments.Service.Client
{
	/// <summary>
	/// Client for the integrated payments SData service.
	/// </summary>
	public class SIPSServiceClient : ISipsServiceClient
	{
		#region Constants

		private const string RateLimitHeader = "RateLimit-Limit";

		private const string Creditors = "creditors";
		private const string CreditorsPostBatch = "creditors/$batch";
		private const string CreditorItem = "creditors/{0}";
		private const string CreditTransferRequestTransaction = "credittransfertransactions";
		private const string CreditTransferRequestTransactionItem = "credittransfertransactions/{0}";
		private const string FundingPaymentTransactionReport = "banktransactionreport";

		private const int RetrievePageSize = 50;

		private const string DebtorIdentityProviderDebtors = "datasets/MyDatasets";
		private const string CurrentRateCard = "RateCard/Current";
		private const string AssociateAppWithDatasetUrl = "datasets/Associate";
		private const string DisassociateAppFromDatasetUrl = "datasets/Disassociate";
		private string ApplicationIdentifier;
		private Guid _datasetId = Guid.Empty;

		#endregion Constants

		/// <summary>
		/// A throttler instance that will control access to the SData service end-point across all instances of this class type. This allows the service 
		/// end-point throttling rate to be respected, regardless of how many instances of the class have been created. 
		/// </summary>
		private static Throttler _throttle = new Throttler(Settings.Default.ThrottleMaxRequestsPerPeriod, Settings.Default.ThrottlePeriod);

		#region Public Methods and Operators

		#region Initialisation

		/// <summary>
		/// Initializes a new instance of the <see cref="SIPSServiceClient" /> class.
		/// </summary>
		public SIPSServiceClient()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SIPSServiceClient" /> class.
		/// </summary>
		/// <param name="authorizationHeader">The authorization header. Note that this will be used in all operations performed by this instance.</param>
		/// <param name="applicationIdentifier">The application identifier.</param>
		public SIPSServiceClient(string authorizationHeader, string applicationIdentifier)
			: this(null, authorizationHeader, Guid.Empty, applicationIdentifier)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SIPSServiceClient" /> class.
		/// </summary>
		/// <param name="authorizationHeader">The authorization header.</param>
		/// <param name="datasetId">The dataset id.</param>
		/// <param name="applicationIdentifier">The application identifier.</param>
		public SIPSServiceClient(string authorizationHeader, Guid datasetId, string applicationIdentifier)
			: this(null, authorizationHeader, datasetId, applicationIdentifier)
		{
		}

		/// <summary>
		/// Uses the supplied URI as a base for determining the route for the service requests.
		/// </summary>
		/// <param name='baseUri'>Base URI.</param>
		/// <param name='authorizationHeader'>Authorization header.</param>
		/// <param name="datasetId">The dataset id.</param>
		/// <param name="applicationIdentifier">The application identifier.</param>
		public SIPSServiceClient(string baseUri, string authorizationHeader, Guid datasetId, string applicationIdentifier)
		{
			SetProperties(baseUri, authorizationHeader, datasetId, applicationIdentifier);
		}

		private void SetProperties(string baseUri, string authorizationHeader, Guid datasetId, string applicationIdentifier)
		{
			// A null or empty base URI falls back to the configured SIPSServiceUri.
			if (string.IsNullOrEmpty(baseUri))
				baseUri = Settings.Default.SIPSServiceUri;

			SDataUriBuilder uriBuilder = new SDataUriBuilder(baseUri);
			SDataUriPath uriBuilderPath = uriBuilder.GetPath();

			// Both _datasetId and DatasetId are set from the same value. URI building reads
			// _datasetId, while the associate checks read DatasetId.
			_datasetId = datasetId;

			BaseUri = uriBuilder
							.SetPath(uriBuilderPath)
							.ToUri();

			AuthorizationHeader = authorizationHeader;
			DatasetId = datasetId;

			// The URI and header are assigned before this check, so a failed call still leaves the
			// instance with the new URI, header and dataset.
			if (String.IsNullOrEmpty(applicationIdentifier))
			{
				throw new ArgumentException(Resources.EmptyApplicationIdentifier);
			}

			// Only the Base64 SHA-256 of the identifier is kept and sent. The same input always
			// yields the same 44-character string.
			ApplicationIdentifier = GetHash(applicationIdentifier);
		}

		/// <summary>
		/// Initialises the specified authorisation header.
		/// </summary>
		/// <param name="authorisationHeader">The authorisation header.</param>
		/// <param name="datasetId">The dataset id.</param>
		/// <param name="applicationIdentifier">The application identifier.</param>
		/// <exception cref="System.ArgumentException">authorisationHeader is null or empty</exception>
		public void Initialise(string authorisationHeader, Guid datasetId, string applicationIdentifier)
		{
			// Initialise rejects an empty header. The constructors do not, and they defer that
			// failure to the first request.
			if (string.IsNullOrEmpty(authorisationHeader))
				throw new ArgumentException(Resources.EmptyAuthorizationHeader);

			SetProperties(null, authorisationHeader, datasetId, applicationIdentifier);
		}

		#endregion Initialisation

		#region Properties

		/// <summary>
		/// SData base URI.
		/// </summary>
		private Uri BaseUri
		{
			get;
			set;
		}

		/// <summary>
		/// The authorization header (auth-key) is the unique key generated by the system and are passed in via the header of a call.
		/// </summary>
		public string AuthorizationHeader { get; set; }

		/// <summary>
		/// Sets or Gets the Dataset's id to which this SipsService belongs.
		/// </summary>
		private Guid DatasetId { get; set; }

		#endregion Properties

		#region Creditors

		public IEnumerable<ICreditor> GetCreditors(CancellationToken cancel)
		{
			DateTime watermark;
			return GetCreditors(cancel, out watermark);
		}

		public IEnumerable<ICreditor> GetCreditors(CancellationToken cancel, out DateTime watermark)
		{
			return GetCreditors(cancel, DateTime.MinValue, out watermark);
		}

		public IEnumerable<ICreditor> GetCreditors(CancellationToken cancel, DateTime fromDate, out DateTime watermark)
		{
			return GetCreditors(null, cancel, fromDate, out watermark);
		}
		/// <summary>
		/// Gets a list of Creditors available.
		/// </summary>
		/// <returns>A list of Creditor instances. </returns>
		public IEnumerable<ICreditor> GetCreditors(QueryParameters query, CancellationToken cancel, DateTime fromDate, out DateTime watermark)
		{
			if (query == null)
			{
				query = new QueryParameters();
			}

			query.ApplyFromDate(fromDate);

			Watermark localWatermark = new Watermark();

			// ForceFirst is applied to the lazy paged sequence so that at least the first page is
			// requested here. The out watermark is read straight after, before the caller
			// enumerates the remaining pages.
			IEnumerable<ICreditor> result = GetPagedLoad<ICreditor, Creditor>(query, cancel, GetBaseUriWithDataset(Creditors), localWatermark).ForceFirst();
			// This value reflects only the items enumerated so far. Later pages can still raise
			// localWatermark.Value, but they cannot change this copy.
			watermark = localWatermark.Value;

			return result;
		}

		/// <summary>
		/// Post a creditor. Returns the created resource which would have a server assigned identifier (UUID).
		/// </summary>
		/// <param name="creditor">Creditor</param>
		/// <returns>The created creditor</returns>
		public SDataObjectT<Creditor> PostCreditor(SDataObjectT<Creditor> creditor)
		{
			return PostCreditor(creditor, CancellationToken.None);
		}

		public SDataObjectT<Creditor> PostCreditor(SDataObjectT<Creditor> creditor, CancellationToken cancel)
		{
			// The cancel argument is not passed on. The post always runs with
			// CancellationToken.None.
			return PostObject(creditor, GetBaseUriWithDataset(Creditors), CancellationToken.None);
		}

		/// <summary>
		/// Post a collection of creditors using the batching mechanism built into SData. If
		/// the number of supplied creditors exceeds the maximum batch size upon which the 
		/// service will accept requests, the call is broken down into a number of sub-calls.
		/// </summary>
		/// <param name="creditors">A collection of creditors. </param>
		/// <returns>A collection of created creditors containing the new identifiers assigned by the server. Only successfully created creditors are returned. </returns>
		public SDataObjectCollection<Creditor> PostCreditors(SDataObjectCollection<Creditor> creditors)
		{
			return PostCreditors(creditors, CancellationToken.None);
		}

		/// <summary>
		/// Post a collection of creditors using the batching mechanism built into SData. If
		/// the number of supplied creditors exceeds the maximum batch size upon which the 
		/// service will accept requests, the call is broken down into a number of sub-calls.
		/// </summary>
		/// <param name="creditors">A collection of creditors. </param>
		/// <returns>A collection of created creditors containing the new identifiers assigned by the server. Only successfully created creditors are returned. </returns>
		public SDataObjectCollection<Creditor> PostCreditors(SDataObjectCollection<Creditor> creditors, CancellationToken cancel)
		{
			if (creditors == null)
				throw new ArgumentNullException(Resources.NullCreditorCollection);

			var uriBuilder = new SDataUriBuilder(GetBaseUriWithDataset());
			SDataUriPath uriPath = uriBuilder.GetPath();
			uriPath.Append(CreditorsPostBatch);
			uriBuilder.SetPath(uriPath);

			if (string.IsNullOrEmpty(AuthorizationHeader))
				throw new ClassNotInitialisedException(Resources.EmptyAuthorizationHeader);

			var creditorServiceQuery = new SDataUriBuilder(GetBaseUriWithDataset()).GetPath();
			creditorServiceQuery.Append(Creditors);

			// Every resource is given POST and the creditors URL before batching, because the
			// batch endpoint needs a method and URL on each item.
			foreach (SDataObjectT<Creditor> branch in creditors.Resources)
			{
				branch.HttpMethod = RequestVerb.POST;
				branch.Url = creditorServiceQuery.ToString();
			}

			var postBatchingTasks = new List<Task<RequestT<PostObjectsOperation<SDataObjectCollection<Creditor>, Creditor>>>>();
			int batchCount = creditors.Resources.Count();

			// Creditors are split into chunks of MaxPostBatchSize. For example, 120 creditors with
			// a size of 50 are sent as batches of 50, 50 and 20, each posted on its own task.
			for (int loop = 0; loop < batchCount; loop += Settings.Default.MaxPostBatchSize)
			{
				SDataObjectCollection<Creditor> creditorBatch = new SDataObjectCollection<Creditor>(creditors.Resources.Skip(loop).Take(Settings.Default.MaxPostBatchSize));

				postBatchingTasks.Add
				(
					Task.Factory.StartNew
					(() =>
						RunThrottledMethod
						(() =>
						{
							// Each batch task shares one uriBuilder and the instance's
							// AuthorizationHeader. A change to the header while the batches run
							// affects the requests not yet built.
							var request = new RequestT<PostObjectsOperation<SDataObjectCollection<Creditor>, Creditor>>(uriBuilder.ToUri(), new PostObjectsOperation<SDataObjectCollection<Creditor>, Creditor>(creditorBatch));
							request.AuthorizationHeader = AuthorizationHeader;
							var requestTask = request.SendAsync(cancel);
							requestTask.Wait();
							return requestTask.Result;
						}
						)
					)
				);
			}

			// Task.WaitAll throws an AggregateException if any batch faulted. This means the
			// per-task IsFaulted check below only runs when every batch succeeded.
			Task.WaitAll(postBatchingTasks.ToArray());

			List<SDataObjectT<Creditor>> postResult = new List<SDataObjectT<Creditor>>();

			foreach (var branch in postBatchingTasks)
			{
				// A faulted batch is traced and skipped, so the result can hold fewer creditors
				// than were posted.
				if (branch.IsFaulted)
				{
					Trace.WriteLine(Resources.PostBatchTaskFailed);
				}
				else
				{
					var operation = branch.Result.Operation;
					var responseCollection = operation.Response;

					// A batch that succeeded but returned no resource collection makes the whole
					// call fail, even if other batches' results have already been collected.
					if (responseCollection == null || responseCollection.Resources == null)
						throw new InvalidOperationException();

					postResult.AddRange(responseCollection.Resources);
				}
			}

			return new SDataObjectCollection<Creditor>(postResult);
		}

		/// <summary>
		/// Update a creditor by providing a creditor.
		/// </summary>
		/// <param name="creditor">Creditor</param>
		/// <returns>The updated creditor</returns>
		public SDataObjectT<Creditor> PutCreditor(SDataObjectT<Creditor> creditor, CancellationToken cancel)
		{
			// The item URI is built from the payload's UUID, so the payload must already carry the
			// server identifier. The cancel argument is not passed on.
			return PutObject(creditor, GetBaseUriWithDataset(string.Format(CreditorItem, creditor.Payload.UUID)), CancellationToken.None);
		}

		/// <summary>
		/// Get a creditor by UUID identifier.
		/// </summary>
		/// <param name="creditorId">Creditor UUID</param>
		/// <returns></returns>
		public ICreditor GetCreditor(Guid creditorId)
		{
			return GetCreditor(creditorId, new QueryParameters());
		}

		/// <summary>
		/// Get a creditor by UUID identifier.
		/// </summary>
		/// <param name="creditorId">Creditor UUID</param>
		/// <returns></returns>
		public ICreditor GetCreditor(Guid creditorId, QueryParameters query)
		{
			if (creditorId.Equals(Guid.Empty))
				throw new ArgumentException(Resources.EmptyId);

			return GetObject<ICreditor, Creditor>(query, CancellationToken.None, GetBaseUriWithDataset(string.Format(CreditorItem, creditorId)));
		}

		/// <summary>
		/// Gets a list of Creditors available.
		/// </summary>
		/// <returns>A list of Creditor instances. </returns>
		public IEnumerable<ICreditor> GetCreditors()
		{
			return GetCreditors(CancellationToken.None);
		}

		public IEnumerable<ICreditor> GetCreditors(out DateTime watermark)
		{
			return GetCreditors(CancellationToken.None, out watermark);
		}

		public IEnumerable<ICreditor> GetCreditors(int startIndex, int pageSize)
		{
			return GetCreditors(new QueryParameters { StartIndex = startIndex, Count = pageSize });
		}

		/// <summary>
		/// Gets a list of Creditors available.
		/// </summary>
		/// <returns>A list of Creditor instances. </returns>
		public IEnumerable<ICreditor> GetCreditors(QueryParameters query)
		{
			DateTime watermark;
			return GetCreditors(query, out watermark);
		}

		public IEnumerable<ICreditor> GetCreditors(QueryParameters query, out DateTime watermark)
		{
			return GetCreditors(query, CancellationToken.None, DateTime.MinValue, out watermark);
		}

		/// <summary>
		/// Post a creditor. Returns the created resource which would have a server assigned identifier (UUID).
		/// </summary>
		/// <param name="creditor">Creditor</param>
		/// <returns>The created creditor</returns>
		public ICreditor PostCreditor(ICreditor creditor)
		{
			// The interface overload converts with ToContract(true) and returns the payload. A
			// null result from PostObject makes the Payload access throw.
			return PostCreditor(new SDataObjectT<Creditor>(creditor.ToContract(true))).Payload;
		}

		/// <summary>
		/// Update a creditor by providing a creditor.
		/// </summary>
		/// <param name="creditor">Creditor</param>
		/// <returns>The updated creditor</returns>
		public ICreditor PutCreditor(ICreditor creditor)
		{
			return PutCreditor(new SDataObjectT<Creditor>(creditor.ToContract(true)), CancellationToken.None).Payload;
		}

		#endregion

		#region CreditTransferRequestTransaction

		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(CancellationToken cancel)
		{
			DateTime watermark;
			return GetCreditTransferTransactions(cancel, DateTime.MinValue, out watermark);
		}

		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(CancellationToken cancel, DateTime fromDate)
		{
			DateTime watermark;
			return GetCreditTransferTransactions(cancel, fromDate, out watermark);
		}

		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(CancellationToken cancel, DateTime fromDate, out DateTime watermark)
		{
			return GetCreditTransferTransactions(null, cancel, fromDate, out watermark);
		}

		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(QueryParameters query, CancellationToken cancel)
		{
			DateTime watermark;
			return GetCreditTransferTransactions(query, cancel, DateTime.MinValue, out watermark);
		}

		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(QueryParameters query, out DateTime watermark)
		{
			return GetCreditTransferTransactions(query, CancellationToken.None, DateTime.MinValue, out watermark);
		}

		/// <summary>
		/// Gets a list of transactions for a creditor.
		/// </summary>
		/// <param name="query">Query string parameters that will apply to the SData request's query.</param>
		/// <returns>The list of transactions for the current dataset. </returns>
		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(QueryParameters query, CancellationToken cancel, DateTime fromDate, out DateTime watermark)
		{
			if (query == null)
			{
				query = new QueryParameters();
			}

			query.ApplyFromDate(fromDate);

			Watermark localWatermark = new Watermark();

			// Same pattern as creditors: the out watermark is taken once ForceFirst has run, so it
			// may not cover pages enumerated later.
			IEnumerable<ICreditTransferTransaction> result = GetPagedLoad<ICreditTransferTransaction, CreditTransferTransaction>(query, cancel, GetBaseUriWithDataset(CreditTransferRequestTransaction), localWatermark).ForceFirst();

			watermark = localWatermark.Value;

			return result;
		}

		/// <summary>
		/// Update a credit transfer transaction by providing a transfer transaction.
		/// </summary>
		/// <param name="transferRequest">CreditTransferTransaction</param>
		/// <returns>The updated transaction</returns>
		public SDataObjectT<CreditTransferTransaction> PutCreditTransferTransaction(SDataObjectT<CreditTransferTransaction> transferRequest, CancellationToken cancel)
		{
			// This call uses the collection URI with no item id, unlike PutCreditor.
			return PutObject(transferRequest, GetBaseUriWithDataset(CreditTransferRequestTransaction), cancel);
		}

		/// <summary>
		/// Post a transaction. Returns the transaction object created by the server.
		/// </summary>
		/// <param name="transaction">CreditorTransaction</param>
		/// <returns>The created transaction</returns>
		public SDataObjectT<CreditTransferTransaction> PostCreditTransferTransaction(SDataObjectT<CreditTransferTransaction> transaction)
		{
			return PostCreditTransferTransaction(transaction, CancellationToken.None);
		}

		public SDataObjectT<CreditTransferTransaction> PostCreditTransferTransaction(SDataObjectT<CreditTransferTransaction> transaction, CancellationToken cancel)
		{
			return PostObject(transaction, GetBaseUriWithDataset(CreditTransferRequestTransaction), cancel);
		}

		/// <summary>
		/// Get a transaction for a creditor.
		/// </summary>
		/// <param name="transactionId">The Transaction's UUID (Universal unique identifier).</param>
		/// <returns></returns>
		public ICreditTransferTransaction GetCreditTransferTransaction(Guid transactionId)
		{
			return GetCreditTransferTransaction(transactionId, new QueryParameters(), CancellationToken.None);
		}

		/// <summary>
		/// Get a transaction for a creditor.
		/// </summary>
		/// <param name="transactionId">The Transaction's UUID (Universal unique identifier).</param>
		/// <returns></returns>
		public ICreditTransferTransaction GetCreditTransferTransaction(Guid transactionId, QueryParameters query)
		{
			return GetCreditTransferTransaction(transactionId, query, CancellationToken.None);
		}

		/// <summary>
		/// Get a transaction for a creditor.
		/// </summary>
		/// <param name="transactionId">The Transaction's UUID (Universal unique identifier).</param>
		/// <returns></returns>
		public ICreditTransferTransaction GetCreditTransferTransaction(Guid transactionId, QueryParameters query, CancellationToken cancel)
		{
			if (transactionId.Equals(Guid.Empty))
				throw new ArgumentException(Resources.EmptyId);

			return GetObject<ICreditTransferTransaction, CreditTransferTransaction>(query, cancel, GetBaseUriWithDataset(string.Format(CreditTransferRequestTransactionItem, transactionId)));
		}

		/// <summary>
		/// Gets a list of transactions for a creditor.
		/// </summary>
		/// <returns>The list of transactions for the current dataset. </returns>
		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions()
		{
			return GetCreditTransferTransactions(CancellationToken.None);
		}

		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(int startIndex, int pageSize)
		{
			return GetCreditTransferTransactions(new QueryParameters { StartIndex = startIndex, Count = pageSize });
		}

		/// <summary>
		/// Gets a list of transactions for a creditor.
		/// </summary>
		/// <param name="query">Query string parameters that will apply to the SData request's query.</param>
		/// <returns>The list of transactions for the current dataset. </returns>
		public IEnumerable<ICreditTransferTransaction> GetCreditTransferTransactions(QueryParameters query)
		{
			return GetCreditTransferTransactions(query, CancellationToken.None);
		}

		/// <summary>
		/// Post a transaction. Returns the transaction object created by the server.
		/// </summary>
		/// <param name="transaction">CreditorTransaction</param>
		/// <returns>The created transaction</returns>
		public ICreditTransferTransaction PostCreditTransferTransaction(ICreditTransferTransaction transaction)
		{
			return PostCreditTransferTransaction(new SDataObjectT<CreditTransferTransaction>(transaction.ToContract())).Payload;
		}

		/// <summary>
		/// Update a credit transfer transaction by providing a transfer transaction.
		/// </summary>
		/// <param name="transaction">CreditTransferTransaction</param>
		/// <returns>The updated transaction</returns>
		public ICreditTransferTransaction PutCreditTransferTransaction(ICreditTransferTransaction transaction)
		{
			return PutCreditTransferTransaction(new SDataObjectT<CreditTransferTransaction>(transaction.ToContract()), CancellationToken.None).Payload;
		}

		#endregion

		#region User Datasets

		/// <summary>
		/// Gets the list of datasets that a user can access.
		/// </summary>
		/// <returns>The list of datasets the current user can access.</returns>
		public IEnumerable<IDataset> GetMyDatasets()
		{
			// GetMyDatasets is not dataset scoped, and its Watermark instance is discarded.
			return GetPagedLoad<IDataset, Dataset>(null, CancellationToken.None, GetBaseUriWithResource(DebtorIdentityProviderDebtors), new Watermark());
		}

		#endregion User Datasets

		#region Application datasets associations

		/// <summary>
		/// Call the post command on the route
		/// "datasets/Associate"  to associate the application with the dataset
		/// </summary>
		/// <returns>return true if call to the rout is successful </returns>
		public bool AssociateAppWithDataset()
		{
			return AssociateAppWithDatasetInternal(AssociateAppWithDatasetUrl);
		}

		/// <summary>
		/// Call the post command on the route
		/// "datasets/Disassociate"  to disassociate the application from the dataset
		/// </summary>
		/// <returns>return true if call to the rout is successful </returns>
		public bool DisassociateAppFromDataset()
		{
			return AssociateAppWithDatasetInternal(DisassociateAppFromDatasetUrl);
		}

		#endregion Application datasets associations

		#region FundingPaymentTransactionReport

		/// <summary>
		/// Gets a list of funding payment transaction reports for a dataset
		/// </summary>
		/// <returns>The list of funding payment transaction reports for the current dataset. </returns>
		public IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports()
		{
			return GetFundingPaymentTransactionReports(new QueryParameters());
		}

		public IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(int startIndex, int pageSize)
		{
			DateTime watermark;
			return GetFundingPaymentTransactionReports(startIndex, pageSize, DateTime.MinValue, out watermark);
		}

		public IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(int startIndex, int pageSize, DateTime fromDate, out DateTime watermark)
		{
			var query = new QueryParameters { StartIndex = startIndex, Count = pageSize };
			return GetFundingPaymentTransactionReports(query, CancellationToken.None, fromDate, out watermark);
		}

		/// <summary>
		/// Gets a list of funding payment transaction reports for a dataset
		/// </summary>
		/// <param name="query">Query string parameters that will apply to the SData request's query.</param>
		/// <returns>The list of funding payment transaction reports for the current dataset. </returns>
		public IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(QueryParameters query)
		{
			return GetFundingPaymentTransactionReports(query, CancellationToken.None);
		}

		public IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(CancellationToken cancel)
		{
			DateTime watermark;
			return GetFundingPaymentTransactionReports(cancel, DateTime.MinValue, out watermark);
		}

		public IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(CancellationToken cancel, DateTime fromDate, out DateTime watermark)
		{
			return GetFundingPaymentTransactionReports(null, cancel, fromDate, out watermark);
		}
		/// <summary>
		/// Gets a list of funding payment transaction reports for a dataset from the supplied date.
		/// </summary>
		/// <param name="query">Query string parameters that will apply to the SData request's query.</param>
		/// <returns>The list of funding payment transaction reports for the current dataset. </returns>
		public IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(QueryParameters query, CancellationToken cancel, DateTime fromDate, out DateTime watermark)
		{
			if (query == null)
			{
				query = new QueryParameters();
			}

			query.ApplyFromDate(fromDate);

			Watermark localWatermark = new Watermark();

			// Same pattern as creditors: the out watermark is taken once ForceFirst has run, so it
			// may not cover pages enumerated later.
			IEnumerable<IFundingPaymentTransactionReport> result = GetPagedLoad<IFundingPaymentTransactionReport, FundingPaymentTransactionReport>(query, cancel, GetBaseUriWithDataset(FundingPaymentTransactionReport), localWatermark).ForceFirst();

			watermark = localWatermark.Value;

			return result;
		}

		/// <summary>
		/// Gets a list of funding payment transaction reports for a dataset
		/// </summary>
		/// <param name="query">Query string parameters that will apply to the SData request's query.</param>
		/// <returns>The list of funding payment transaction reports for the current dataset. </returns>
		public IEnumerable<IFundingPaymentTransactionReport> GetFundingPaymentTransactionReports(QueryParameters query, CancellationToken cancel)
		{
			DateTime watermark;
			return GetFundingPaymentTransactionReports(query, cancel, DateTime.MinValue, out watermark);
		}

		#endregion FundingPaymentTransactionReport

		#region Rate Card

		/// <summary>
		/// Gets the current rate card
		/// </summary>
		/// <returns>A current rate card entity containing the rates being currently applied</returns>
		public ICurrentRateCard GetCurrentRateCard()
		{
			// A null query becomes empty parameters inside GetObject.
			return GetObject<ICurrentRateCard, CurrentRateCard>(null, CancellationToken.None, GetBaseUriWithResource(CurrentRateCard));
		}

		#endregion Rate Card

		#endregion Public Methods and Operators

		#region Private methods

		/// <summary>
		/// Hashes the application identifier.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <returns>Returns a hashed Application Identifier string.</returns>
		private string GetHash(string input)
		{
			byte[] buffer = Encoding.UTF8.GetBytes(input);

			using (var algorithm = SHA256.Create())
			{
				algorithm.ComputeHash(buffer);
				// After ComputeHash the digest is read from algorithm.Hash. The return value of
				// ComputeHash is not used.
				return Convert.ToBase64String(algorithm.Hash);
			}
		}

		/// <summary>
		/// Associates the app with dataset internal.
		/// </summary>
		/// <param name="cancel">The cancel.</param>
		/// <param name="url">The route to call.</param>
		/// <returns></returns>
		private Task<RequestT<PutObjectOperation<AssociateDatasetCall>>> AssociateAppWithDatasetInternal(CancellationToken cancel, string url)
		{
			if (string.IsNullOrEmpty(AuthorizationHeader))
			{
				throw new ClassNotInitialisedException(Resources.EmptyAuthorizationHeader);
			}

			if (string.IsNullOrEmpty(ApplicationIdentifier))
			{
				throw new ClassNotInitialisedException(Resources.EmptyApplicationIdentifier);
			}

			if (DatasetId == Guid.Empty)
			{
				throw new ClassNotInitialisedException(Resources.EmptyDatasetId);
			}

			var uriBuilder = new SDataUriBuilder(GetBaseUriWithDataset());
			SDataUriPath uriPath = uriBuilder.GetPath();
			uriPath.Append(url);
			uriBuilder.SetPath(uriPath);

			var associateDataset = new AssociateDatasetCall { ApplicationId = ApplicationIdentifier };
			var objectOperation = new SDataObjectT<AssociateDatasetCall>(associateDataset);
			var request =
					new RequestT<PutObjectOperation<AssociateDatasetCall>>(uriBuilder.ToUri(), new PutObjectOperation<AssociateDatasetCall>(objectOperation));
			request.AuthorizationHeader = AuthorizationHeader;
			return request.SendAsync(cancel);
		}

		private bool AssociateAppWithDatasetInternal(string url)
		{
			try
			{
				// The internal call is not throttled. Result blocks, and a fault surfaces as an
				// AggregateException.
				var result = AssociateAppWithDatasetInternal(CancellationToken.None, url).Result;
				SDataObjectT<AssociateDatasetCall> response = result.Operation.Response;
				// A missing response or payload throws InvalidOperationException, which is not
				// caught here.
				if (response == null || response.Payload == null)
					throw new InvalidOperationException();

				return response.Payload.Response;
			}
			catch (AggregateException ae)
			{
				// The first inner exception is rethrown, so the false below only returns for an
				// AggregateException that has no inner exceptions.
				HandleAggregateException(ae);
				return false;
			}
		}

		/// <summary>
		/// Unlike GetBaseUriWithDataset, this path never includes the dataset id. It is used for
		/// calls that are scoped to the user or the service rather than to a dataset.
		/// </summary>
		private Uri GetBaseUriWithResource(string resourceToAppend)
		{
			var uriBuilder = new SDataUriBuilder(BaseUri);
			var uriBuilderPath = uriBuilder.GetPath();
			uriBuilderPath.Append(resourceToAppend);

			return uriBuilder
				.SetPath(uriBuilderPath)
				.ToUri();
		}

		private Uri GetBaseUriWithDataset(string resourceToAppend)
		{
			// With no dataset set, the resource is dropped and the bare base URI is returned, so
			// dataset-scoped calls then hit the service root.
			if (_datasetId == Guid.Empty)
				return BaseUri;

			var uriBuilder = new SDataUriBuilder(BaseUri);
			var uriBuilderPath = uriBuilder.GetPath();
			uriBuilderPath.Append(_datasetId.ToString());

			// An empty resource yields a URI of base plus dataset id, which PostCreditors and the
			// associate call extend themselves.
			if (!string.IsNullOrEmpty(resourceToAppend))
			{
				uriBuilderPath.Append(resourceToAppend);
			}

			return uriBuilder
				.SetPath(uriBuilderPath)
				.ToUri();
		}

		private Uri GetBaseUriWithDataset()
		{
			return GetBaseUriWithDataset(string.Empty);
		}

		private void HandleAggregateException(AggregateException ae)
		{
			// Only the first inner exception is rethrown, and any others are lost. Rethrowing it
			// with throw resets its stack trace.
			Exception wraith = ae.InnerExceptions.FirstOrDefault();

			if (wraith != null)
				throw wraith;
		}

		private Task<RequestT<GetObjectsOperation<T>>> GetPage<T>(QueryParameters query, CancellationToken cancel, Uri uri)
			where T : class, new()
		{
			if (string.IsNullOrEmpty(AuthorizationHeader))
				throw new ClassNotInitialisedException(Resources.EmptyAuthorizationHeader);

			if (query == null)
				query = new QueryParameters();
			else if (query.StartIndex < 0 && query.StartIndex != null)
				throw new ArgumentException(Resources.QueryStartIndexIncorrectlySupplied);

			var uriBuilder = new SDataUriBuilder(uri);

			uriBuilder.SetQuery(query.ToSDataUriQuery());

			var request = new RequestT<GetObjectsOperation<T>>(uriBuilder.ToUri(), new GetObjectsOperation<T>());
			request.AuthorizationHeader = AuthorizationHeader;

			return request.SendAsync(cancel);
		}



		/// <summary>
		/// Builds a sData Uri based on the supplied path, and then issues a GetObject SData request, constructing an object of the specified
		/// template type onto which the resource payload will be deserialised. 
		/// </summary>
		/// <typeparam name="I">Interface type. The class only returns things that only expose the interface on which the data is based, so this is the type that must be supplied. </typeparam>
		/// <typeparam name="T">Type of the returned object</typeparam>
		/// <param name="query"></param>
		/// <param name="cancel"></param>
		/// <param name="uri">The path appended to the base SData Uri - the part that is customised depending on the object type e.g. accounts, creditors, etc. </param>
		/// <returns></returns>
		private I GetObject<I, T>(QueryParameters query, CancellationToken cancel, Uri uri) where I : class where T : class, new()
		{
			if (string.IsNullOrEmpty(AuthorizationHeader))
				throw new ClassNotInitialisedException(Resources.EmptyAuthorizationHeader);

			if (query == null)
				query = new QueryParameters();

			var uriBuilder = new SDataUriBuilder(uri);

			uriBuilder.SetQuery(query.ToSDataUriQuery());

			var request = new RequestT<GetObjectOperation<T>>(uriBuilder.ToUri(), new GetObjectOperation<T>());
			request.AuthorizationHeader = AuthorizationHeader;

			try
			{
				return RunThrottledMethod
				(
					() =>
						{
							Task<RequestT<GetObjectOperation<T>>> requestTask = request.SendAsync(cancel);
							requestTask.Wait();

							// Cancelled or faulted requests, and unsuccessful statuses, yield null
							// rather than throwing.
							if (requestTask.IsCanceled || requestTask.IsFaulted)
								return null;

							if (requestTask.Result.Operation.IsStatusSuccessful())
							{
								// The payload is cast with as, so a payload of another type also
								// comes back as null.
								return requestTask.Result.Operation.Response.Payload as I;
							}

							return null;
						}
				);
			}
			catch (AggregateException ae)
			{
				HandleAggregateException(ae);
				return null;
			}
		}

		/// <summary>
		/// Builds a sData Uri based on the supplied path, and then issues a GetObjects SData request, constructing a collection of objects of the specified
		/// template type onto which the resource payload will be deserialised. 
		/// </summary>
		/// <typeparam name="I">Interface type. </typeparam>
		/// <typeparam name="T">Type of class onto which to deserialise the object. </typeparam>
		/// <param name="query">SData query parameters</param>
		/// <param name="cancel">A CancellationToken with which to cancel the operation. </param>
		/// <param name="uri">The path appended to the base SData Uri - the part that is customised depending on the object type e.g. accounts, creditors, etc. </param>
		/// <param name="watermark">Object onto which the watermark value will be pushed. </param>
		/// <returns>A collection of interfaces of the specified type that eventually were returned. </returns>
		private IEnumerable<I> GetPagedLoad<I, T>(QueryParameters query, CancellationToken cancel, Uri uri, Watermark watermark)
			where I : class
			where T : class, new()
		{
			long startIndex = 0;
			bool first = true;
			int countRecieved = 0;

			SDataObjectCollection<T> entities = null;
			Task<RequestT<GetObjectsOperation<T>>> getTask;

			IEnumerable<I> collection;
			I item;

			if (query == null)
				query = new QueryParameters();

			do
			{
				// Each page is fetched inside the throttled wrapper, so a 429 on any page is
				// retried without restarting the enumeration. The request is built at run time
				// from the current query, so each retry sees the StartIndex advanced by the
				// previous page.
				Func<Task<RequestT<GetObjectsOperation<T>>>> nextRequest = () =>
				{
					Task<RequestT<GetObjectsOperation<T>>> task = GetPage<T>(query, cancel, uri); // build the request that corresponds to the initial query. We'll adjust this later when we know the return count.
					task.Wait();

					return task;
				};

				// send request on the next page
				getTask = RunThrottledMethod(nextRequest);

				// once the send is complete process the page
				if (getTask.IsCanceled || getTask.IsFaulted || (getTask.Result.Operation.Response == null))
					yield break;
				else
				{
					entities = getTask.Result.Operation.Response;

					if (first)
					{
						// The watermark is reset only once the first page has come back. If the
						// first request is cancelled or faulted, the watermark keeps whatever
						// value it had before.
						watermark.Value = DateTime.MinValue;
						first = false;
					}

					if (entities != null)
					{
						if (entities.Resources != null)
						{
							countRecieved = entities.Resources.Count();

							collection = entities.Resources.Select(source => source.Payload as I);

							foreach (I subitem in collection)
							{
								item = subitem;

								if (item != null)
								{
									// The watermark is the greatest modify date over every item
									// yielded so far. It is only complete once the caller has
									// enumerated the whole sequence.
									DateTime watermarkCandidate = (DateTime)DateTimeAspect.GetModifyDate(item);

									if (watermarkCandidate > watermark.Value)
									{
										watermark.Value = watermarkCandidate;
									}

									yield return item;
								}
							}
						}
						else
						{
							countRecieved = 0;
						}

						// The next page starts at the requested StartIndex plus the server's
						// ItemsPerPage, not plus the count received. For example, StartIndex 0
						// with ItemsPerPage 50 moves to 50, then 100.
						startIndex = (query.StartIndex ?? 0) + entities.ItemsPerPage;

						// This writes back into the caller's QueryParameters object, so a query
						// reused after enumeration no longer starts where it did.
						query.StartIndex = startIndex;
					}
				}
			}
			while (countRecieved > 0);
		}

		/// <summary>
		/// Builds a SData URI based on the supplied type parameter T, serialises the supplied objectToPost 
		/// object based on the Contract for that object, and then constructs the appropriate SData request.  </summary>
		/// <typeparam name="T">Type of contract for the data not of the object supplied </typeparam>
		/// <param name="objectToPost"></param>
		/// <param name="uri"></param>
		/// <param name="cancel"></param>
		/// <returns></returns>
		private SDataObjectT<T> PostObject<T>(SDataObjectT<T> objectToPost, Uri uri, CancellationToken cancel)
			where T : class, new()
		{
			if (objectToPost == null)
				throw new ArgumentNullException(Resources.NullObjectPosted);

			if (uri == null)
				throw new ArgumentNullException(Resources.NullUri);

			if (string.IsNullOrEmpty(AuthorizationHeader))
				throw new ClassNotInitialisedException(Resources.EmptyAuthorizationHeader);

			var uriBuilder = new SDataUriBuilder(uri);

			var request = new RequestT<PostObjectOperation<T>>(uriBuilder.ToUri(), new PostObjectOperation<T>(objectToPost));
			request.AuthorizationHeader = AuthorizationHeader;

			try
			{
				return RunThrottledMethod<SDataObjectT<T>>
				(
					() =>
					{
						Task<RequestT<PostObjectOperation<T>>> requestTask = request.SendAsync(cancel);
						requestTask.Wait();

						if (requestTask.IsCanceled || requestTask.IsFaulted)
							return null;

						if (requestTask.Result.Operation.IsStatusSuccessful())
						{
							return requestTask.Result.Operation.Response;
						}

						return null;
					}
				);
			}
			catch (AggregateException ae)
			{
				HandleAggregateException(ae);
				return null;
			}
		}

		private SDataObjectT<T> PutObject<T>(SDataObjectT<T> objectToPut, Uri uri, CancellationToken cancel)
			where T : class, new()
		{
			if (objectToPut == null)
				throw new ArgumentNullException(Resources.NullObjectPut);

			if (uri == null)
				throw new ArgumentNullException(Resources.NullUri);

			if (string.IsNullOrEmpty(AuthorizationHeader))
				throw new ClassNotInitialisedException(Resources.EmptyAuthorizationHeader);

			var uriBuilder = new SDataUriBuilder(uri);

			var request = new RequestT<PutObjectOperation<T>>(uriBuilder.ToUri(), new PutObjectOperation<T>(objectToPut));
			request.AuthorizationHeader = AuthorizationHeader;

			try
			{
				return RunThrottledMethod<SDataObjectT<T>>
				(
					() =>
					{
						Task<RequestT<PutObjectOperation<T>>> requestTask = request.SendAsync(cancel);
						requestTask.Wait();

						if (requestTask.IsCanceled || requestTask.IsFaulted)
							return null;

						if (requestTask.Result.Operation.IsStatusSuccessful())
						{
							return requestTask.Result.Operation.Response;
						}

						return null;
					}
				);
			}
			catch (AggregateException ae)
			{
				HandleAggregateException(ae);
				return null;
			}
		}

		/// <summary>
		/// Throttles the supplied method in accordance to the configured Settings.ThrottleMaxRequestsPerPeriod and Settings.ThrottlePeriod
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		private T RunThrottledMethod<T>(Func<T> method)
		{
			// The throttler is static and shared by every instance, so the configured rate caps
			// all clients in the process together. The wait happens once per call, not once per
			// retry.
			_throttle.WaitIfTooFast(); // if this call will take the throttler over the limit, wait until the rate falls enough to permit the call. 

			var attempts = 0;
			WebException webException;
			int retryAfterTime;

			do
			{
				attempts++;

				try
				{
					// Only exceptions thrown by the delegate are retried. A delegate that returns
					// null for a faulted task counts as success here.
					return method();
				}
				catch (AggregateException ae)
				{
					// Only the first inner exception is inspected. A 429 wrapped anywhere else is
					// rethrown as is.
					webException = ae.InnerExceptions[0] as WebException; // the framework re-wraps exceptions within the task as aggregates - this is the only the default use-case

					if (webException != null && webException.Response is HttpWebResponse && ((HttpWebResponse)webException.Response).StatusCode == Request.TooManyRequestsStatus)
					{
						// Once MaxRetryThrottledMethodAttempts throttled responses have been seen,
						// the original AggregateException is rethrown.
						if (attempts >= Settings.Default.MaxRetryThrottledMethodAttempts)
							throw; // no more retrying

						retryAfterTime = 0;

						// When the server sends a RateLimit-Limit integer, the shared throttler is
						// resized to that many requests per ThrottlePeriod, which affects every
						// instance.
						if (int.TryParse(webException.Response.Headers[RateLimitHeader], out retryAfterTime))
						{
							// reset based on admin imposed limit
							_throttle.ResizeRate(retryAfterTime, Settings.Default.ThrottlePeriod);
						}

						// if we get throttled, sleep for the throttle period too, because we're essentially over our limit
						// already without allowance by our own client for the latency in our calls being made
						Thread.Sleep(Settings.Default.ThrottlePeriod);
					}
					else
						throw; // rethrow any other exception type - they aren't handled in this method
				}
			}
			while (attempts < Settings.Default.MaxRetryThrottledMethodAttempts);

			// every attempt was throttled
			throw new Exception(Resources.ThrottleFailed);
		}

		#endregion Private methods
	}
}
