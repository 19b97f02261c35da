/*
 * Read-only view of a person's contact details as plain strings, with two telephone fields plus a
 * mobile; implementers decide how the values are set.
 */
namespace Sage.IntegratedPayments.Service.Model
{
    public interface IContact
    {
        string Title { get; }
        string FirstName { get; }
        string MiddleName { get; }
        string FamilyName { get; }
        string Suffix { get; }
        string JobTitle { get; }
        string Telephone { get; }
        string Mobile { get; }
        string Telephone2 { get; }
        string EMail { get; }
        string Description { get; }
    }
}
