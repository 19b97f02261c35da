/*
 * Enumerable source of component registrations with a ContentChanged event but no lookup indexer.
 */
using System.Collections.Generic;

namespace GaldaVel.ComponentModel
{
    public interface IRegisteredComponentsReader : IEnumerable<IRegisteredComponent>
    {
        event System.EventHandler ContentChanged;
    }
}
