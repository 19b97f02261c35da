namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// A service site is like a service provider, except that it allows
    /// a service to get clues about its environment. At the current time,
    /// the only clues would be the service's name
    /// </summary>
    public interface IServiceSite : IServiceProvider
    {
        /// <summary>
        /// The service this site belongs to.
        /// </summary>
        IService Service { get; set; }
    }
}
