namespace Sage.IntegratedPayments.Service.Model
{
    /// <summary>
    /// A postal address as the payments service holds it.
    /// </summary>
    public interface IPostalAddress : Sage.IntegratedPayments.Model.IPostalAddress
    {
    }
}
