/*
 * Enumerable set of component registrations, indexed by a type string, that raises ContentChanged.
 */
using System.Collections.Generic;

namespace GaldaVel.ComponentModel
{
    public interface IRegisteredComponents : IEnumerable<IRegisteredComponent>
    {
        IRegisteredComponent this[string type] { get; }

        event System.EventHandler ContentChanged;
    }
}
