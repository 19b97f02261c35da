namespace GaldaVel.ServiceManager
{
    using GaldaVel.ComponentModel;

    /// <summary>
    /// The registration of a service.
    /// </summary>
    public interface IRegisteredService : IRegisteredComponent
    {
    }
}
