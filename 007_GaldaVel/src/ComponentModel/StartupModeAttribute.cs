/*
 * Marks a class with the StartupMode value that says when it is started; one per class, inherited
 * by derived classes.
 */
using System;

namespace GaldaVel.ComponentModel
{
    /// <summary>
    /// Says when a component is started.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class StartupModeAttribute : Attribute
    {
        public StartupModeAttribute(StartupMode startupMode)
        {
            StartupMode = startupMode;
        }

        public StartupMode StartupMode { get; private set; }
    }
}
