/*
 * Rows of an SSI report file and the file that groups them. Each SSIReport row repeats its source
 * Filename and FileDate, records its RowNumber, and holds holder, currency, bank identifier and
 * status details. OpeningDate defaults to DateTime.MinValue when unset, while ClosureDate is
 * nullable. SSIReportFile holds its rows as ISSIReport, so any implementation fits.
 */
using System;
using System.Runtime.Serialization;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
	[DataContract]
	public class SSIReport: ISSIReport
	{
		public string Filename { get; set; }

		public int RowNumber { get; set; }

		public DateTime FileDate { get; set; }

		public string Name { get; set; }

		public ISO4217 Currency { get; set; }

		public string SortCode { get; set; }

		public string BIC { get; set; }

		public string ReferenceNumber { get; set; }

		public string AccountNumber { get; set; }

		public string IBAN { get; set; }

		public string BankBranchAddress { get; set; }

		public string DemandDepositAccount { get; set; }

		public string BankInternalAccountNumber { get; set; }

		public string AccountHolderInformation { get; set; }

		public SSIAccountStatus AccountStatus { get; set; }

		public DateTime OpeningDate { get; set; }

        public DateTime? ClosureDate { get; set; }
	}

    public class SSIReportFile: Service.Model.ISSIReportFile
	{
		public string Name { get; set; }

		public DateTime Date { get; set; }

		public ISSIReport[] ReportRows { get; set; }
	}
}
