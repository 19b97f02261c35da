/*
 * Serializable creditor record holding a reference, name, registered address, bank accounts and
 * note, and the source of a creditor checksum. CreditorChecksum passes the whole object to
 * HashExtensions.GetChecksum, and CRN, Name, RegisteredAddress, BankAccounts and HashableUUID are
 * marked [Hashable]. Explicit members let one object satisfy both the service and model ICreditor
 * interfaces, whose address, account and note types differ.
 */
using System;

using System.Runtime.Serialization;
using DotNetExtensions = System.Linq.Enumerable;
using GaldaVel;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Model.Security.Hashing;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
	[DataContract]
	[SMECollection("creditors")]
	public class Creditor : PersistentObject, Service.Model.ICreditor, Sage.IntegratedPayments.Model.ICreditor
	{
		public Creditor()
		{
		}

		[DataMember]
		[Hashable]
		public string CRN { get; set; }

		[DataMember]
		public CreditorStatus Status { get; set; }

		[DataMember]
		[Hashable]
		public string Name { get; set; }

		[DataMember]
		public string Tags { get; set; }

		[DataMember]
		[Hashable]
		public PostalAddress RegisteredAddress { get; set; }

		[Hashable]
		[DataMember]
		public BankAccount[] BankAccounts { get; set; }

		[DataMember]
		public Note Note { get; set; }

		/// <summary>
		/// Re-exposes the inherited UUID through a property of its own so the identifier can carry
		/// [Hashable] like the other marked members.
		/// </summary>
		[Hashable]
		public Guid HashableUUID
		{
			get { return UUID; }
		}

		public string CreditorChecksum()
		{
			return HashExtensions.GetChecksum(this);
		}

		Sage.IntegratedPayments.Model.IPostalAddress Sage.IntegratedPayments.Model.ICreditor.RegisteredAddress
		{
			get { return RegisteredAddress; }
		}

		/// <summary>
		/// Returns the same BankAccount[] instance through array covariance, so storing an element
		/// that is not a BankAccount through this interface array throws
		/// ArrayTypeMismatchException.
		/// </summary>
		Sage.IntegratedPayments.Model.IBankAccount[] Sage.IntegratedPayments.Model.ICreditor.BankAccounts
		{
			get { return BankAccounts; }
		}

		INote Service.Model.ICreditor.Note
		{
			get { return Note; }
		}

		[DataMember]
		public CreditorType Type { get; set; }

		#region IResourceObject Members

		string IResourceObject.ETag
		{
			get { return ETag; }
		}

		DateTime IResourceObject.Updated
		{
			get { return Updated; }
		}

		DateTime IResourceObject.Published
		{
			get { return Published; }
		}

		Guid IResourceObject.UUID
		{
			get { return UUID; }
		}
		#endregion

		#region IUniqueObject Members

		Guid IUniqueObject.UUID
		{
			get { return UUID; }
		}
		#endregion
	}
}
