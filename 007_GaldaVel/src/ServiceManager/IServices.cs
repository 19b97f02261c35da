/*
 * Service that additionally exposes an enumerable Running set of services.
 */
using GaldaVel.ComponentModel;
using System.Collections.Generic;

namespace GaldaVel.ServiceManager
{
    public interface IServices : IService
    {
        IEnumerable<IService> Running { get; }
    }
}
