/*
 * Validates that a type can be registered as a service before base component loading runs. It must
 * implement IService, must not be an interface, and must expose a public instance constructor
 * whose first parameter is IServiceManager. A type that fails is logged and rejected with false.
 */
namespace GaldaVel.ServiceManager
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using GaldaVel.ComponentModel;
    using GaldaVel.Diagnostics;
    using GaldaVel.Properties;

    public class RegisteredService : RegisteredComponent, IRegisteredService
    {
        public RegisteredService()
        {
        }

        protected override bool OnLoadFromType(Type type)
        {
            using (var diagnosis = new DiagnosisBlock("RegisteredService::OnLoadFromType", DiagnosticsCategory.Component.Default))
            {
                using (var assert = new ValidationBlock())
                {
                    assert.IsAssignable("type", type, typeof(IService));
                }

                ////////////////////////////////////////////////////////////////////////////////
                // A service component must support a constructor where first argument 
                // is IServiceManager.
                bool isValidComponent = false;

                if (type != null
                    && !type.IsInterface
                    && typeof(IService).IsAssignableFrom(type))
                {
                    ConstructorInfo[] withParams = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                    // One matching constructor is enough, and extra parameters are allowed:
                    // (IServiceManager, string) qualifies, while (string, IServiceManager) does
                    // not. This matches ServiceController, which always passes the manager as the
                    // first constructor argument.
                    foreach (ConstructorInfo info in withParams)
                    {
                        var parms = info.GetParameters();
                        if (parms.Length >= 1 && parms[0].ParameterType == typeof(IServiceManager))
                        {
                            isValidComponent = true;
                        }
                    }
                }

                if (!isValidComponent)
                {
                    diagnosis.LogError(string.Format(Resources.ErrorConstructorNotCompatible, type.FullName));
                    return false;
                }
            }

            // Only valid types reach base loading; a type rejected above never gets there.
            return base.OnLoadFromType(type);
        }
    }
}
