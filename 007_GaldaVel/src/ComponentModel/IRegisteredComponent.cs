/*
 * Registration record for a component: identity and location, type name, startup mode and path,
 * implemented and depended-on names, attributes, plus security evidence and permissions.
 */
using System.Security.Policy;
using System.Security;

namespace GaldaVel.ComponentModel
{
    public interface IRegisteredComponent
    {
        string Name { get; }

        string Description { get; }

        string Location { get; }

        string AssemblyQualifiedName { get; }

        StartupMode StartupMode { get; }

        string StartupPath { get; }

        string[] Implements { get; }

        string[] DependentOn { get; }

        Attributes Attributes { get; }

        Evidence Evidence { get; }

        PermissionSet Permissions { get; }
    }
}
