namespace Sage.IntegratedPayments.Service.Model
{
    /// <summary>
    /// A bank account as the payments service holds it.
    /// </summary>
    public interface IBankAccount : Sage.IntegratedPayments.Model.IBankAccount
    {
    }
}
