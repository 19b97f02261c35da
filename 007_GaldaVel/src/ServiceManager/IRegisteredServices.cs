namespace GaldaVel.ServiceManager
{
    using GaldaVel.ComponentModel;

    /// <summary>
    /// The registered services, indexed by type name.
    /// </summary>
    public interface IRegisteredServices : IRegisteredComponents
    {
    }
}
