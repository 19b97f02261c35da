/*
 * Read-only views of a creditor, its registered postal address and its bank accounts, which the
 * Creditor class exposes through explicit interface members. The address and account interfaces
 * also extend IResourceObject and IUniqueObject, so implementers must supply resource metadata and
 * an identifier for both.
 */
#region

using Sage.IntegratedPayments.Service.Model;

#endregion;

namespace Sage.IntegratedPayments.Model
{
	public interface ICreditor
	{
		string Name { get; }

        IPostalAddress RegisteredAddress { get; }

		IBankAccount[] BankAccounts { get; }
	}

	public interface IPostalAddress : Service.Model.IResourceObject, IUniqueObject
	{
        string FlatNumber { get; }

		string BuildingNumber { get; }

		string BuildingName { get; }

		string Address1 { get; }

		string Address2 { get; }

		string Address3 { get; }

		string Address4 { get; }

		string City { get; }

		string PostalCode { get; }

		string Country { get; } 
	}

    public interface IBankAccount : Service.Model.IResourceObject, IUniqueObject
	{
		string Name { get; }

		string AccountNumber { get; }

		string SortCode { get; }

		string BIC { get; }
		
		string IBAN { get; }

		string NationalBankId { get; }

		string CountryCode { get; }

		/// <summary>
		/// Currency uses the ISO4217 type, while CountryCode is plain text.
		/// </summary>
		ISO4217 Currency { get; }
		
		BankAccountStatus Status { get; }

		BankAccountType AccountType { get; }
	}
}
