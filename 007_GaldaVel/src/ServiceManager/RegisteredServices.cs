/*
 * Collection of registered services that passes the given reader on to its RegisteredComponents
 * base.
 */
namespace GaldaVel.ServiceManager
{
    using GaldaVel.ComponentModel;

    public class RegisteredServices : RegisteredComponents, IRegisteredServices
    {
        public RegisteredServices(IRegisteredComponentsReader reader)
            : base(reader)
        {
        }
    }
}
