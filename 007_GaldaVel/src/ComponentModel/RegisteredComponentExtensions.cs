/*
 * Extension helpers that read an IRegisteredComponent's startup settings. Each throws
 * ArgumentNullException on a null component and reads the StartupMode flag bits or StartupPath.
 */
using System;

namespace GaldaVel.ComponentModel
{
    public static class RegisteredComponentExtensions
    {
        private const String ArgComponent = "component";

        internal static Boolean RunIsolated(this IRegisteredComponent component)
        {
            /*
             * Return TRUE if the Isolated bit is on, otherwise return FALSE
             */
            if (component == null)
                throw new ArgumentNullException(ArgComponent);
            // Tests a single flag bit, so the result does not depend on any other bits set in
            // StartupMode.
            return (component.StartupMode & StartupMode.Isolated) != 0;
        }

        internal static Boolean SupportsAsyncStartup(this IRegisteredComponent component)
        {
            /*
             * Return TRUE if the AsyncStartup bit is on, otherwise return FALSE
             */
            if (component == null)
                throw new ArgumentNullException(ArgComponent);
            return (component.StartupMode & StartupMode.AsyncStartup) != 0;
        }

        internal static StartupMode GetStartupMode(this IRegisteredComponent component)
        {
            if (component == null)
                throw new ArgumentNullException(ArgComponent);
            // Keeps only the bits inside the StartupModeTypes mask and drops any others, such as
            // flags tested by the methods above.
            return (component.StartupMode & StartupMode.StartupModeTypes);
        }

        internal static String GetStartupPath(this IRegisteredComponent component)
        {
            if (component == null)
                throw new ArgumentNullException(ArgComponent);
            return component.StartupPath;
        }
    }
}
