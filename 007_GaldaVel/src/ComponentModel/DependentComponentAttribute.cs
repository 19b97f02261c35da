using System;

namespace GaldaVel.ComponentModel
{
    /// <summary>
    /// Names a component that must be started before the one this is put on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class DependentComponentAttribute : Attribute
    {
        public DependentComponentAttribute(Type dependentType)
        {
            DependentType = dependentType;
        }

        public Type DependentType { get; private set; }
    }
}
