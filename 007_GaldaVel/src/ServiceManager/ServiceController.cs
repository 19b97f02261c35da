/*
 * Creates a service instance, optionally inside a sandboxed application domain, and follows that
 * service until shutdown. OnCreateInstance picks or builds the domain, hooks its
 * unhandled-exception and unload events for logging, puts the manager first in the constructor
 * arguments, then creates and configures the service and subscribes to its status changes. Each
 * status change is forwarded to the manager. On shutdown the controller unhooks the domain events
 * and hands the domain to the manager, which unloads it later. The domain field is the state
 * shared between creation and shutdown handling.
 */
namespace GaldaVel.ServiceManager
{
    using System;
    using System.Collections.Generic;
    using System.Security;
    using System.Security.Policy;
    using GaldaVel.ComponentModel;
    using GaldaVel.Diagnostics;
    using GaldaVel.Properties;
    using GaldaVel.Reflection;
    using GaldaVel.Runtime;

    public class ServiceController : SerializableObject, IServiceController
    {
        /// <summary>
        /// Default security zone where services outside given trust are executed.
        /// </summary>
        public const SecurityZone DefaultSecurityZone = SecurityZone.Internet;
        /// <summary>
        /// Domain the service was created in, or null when it runs in the current domain; it is
        /// cleared once shutdown hands it to the manager.
        /// </summary>
        private AppDomain _oAppDomain;
        /// <summary>
        /// Owning manager, which receives status changes and freed domains.
        /// </summary>
        private ServiceManager _oManager;

        internal ServiceController(ServiceManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            _oManager = manager;
        }

        public TComponent CreateInstance<TComponent>(IRegisteredComponent registeredComponent, object[] args)
            where TComponent : IService
        {
            return OnCreateInstance<TComponent>(registeredComponent, args);
        }

        protected virtual TService OnCreateInstance<TService>(IRegisteredComponent registeredComponent, params object[] args)
            where TService : IService
        {
            using (new DiagnosisBlock(string.Format("ServiceController::OnCreateInstance({0})", registeredComponent.Name), DiagnosticsCategory.Service.Default))
            {
                if (registeredComponent == null)
                {
                    throw new ArgumentNullException("registeredComponent");
                }

                // Reassigns the shared domain field; ServiceManager builds a fresh controller for
                // every instance, so the field holds that one service's domain.
                _oAppDomain = GetAppDomain(registeredComponent);
                // The resolver gets the domain and the component's startup path, and stays alive
                // through creation and configuration until the instance is returned.
                using (new AssemblyResolver(_oAppDomain, registeredComponent.GetStartupPath()))
                {
                    // Setup exception handling for isolated app domains.
                    if (_oAppDomain != null)
                    {
                        // Handlers are attached only for isolated domains; Service_StatusChanged
                        // removes them again on shutdown.
                        _oAppDomain.UnhandledException += AppDomain_UnhandledException;
                        _oAppDomain.DomainUnload += AppDomain_DomainUnload;
                    }

                    ////////////////////////////////////////////////////////////////////////////////
                    // Create instance of component inside app domain if specified.
                    List<object> argsList = new List<object>();
                    // The manager always goes first, matching RegisteredService's rule that a
                    // service constructor takes IServiceManager as its first parameter; args {"x",
                    // 5} become {manager, "x", 5}.
                    argsList.Add(_oManager);
                    if (args != null)
                    {
                        argsList.AddRange(args);
                    }

                    var componentInstance = (IService)
                        Component.CreateComponent<TService>(
                            _oManager,
                            _oAppDomain,
                            registeredComponent.Location, 
                            registeredComponent.AssemblyQualifiedName, 
                            registeredComponent.GetStartupPath(), 
                            argsList.ToArray());
                    // Stored here because Service_StatusChanged reads
                    // this.Service.Registration.Name for its logging.
                    this.Service = componentInstance;

                    // Configure instance before we leave.
                    ////////////////////////////////////////////////////////////////////////////////
                    componentInstance.Configure(registeredComponent);
                    // The site links the service back to the manager; shutdown sets it to null
                    // again.
                    componentInstance.Site = new ServiceSite(_oManager, componentInstance);
                    // Subscribed last, so status changes raised during Configure are not
                    // forwarded.
                    componentInstance.StatusChanged += Service_StatusChanged;
                    return (TService)componentInstance;
                }
            }
        }

        public IService Service
        {
            get;
            set;
        }

        public AppDomain AppDomain
        {
            get
            {
                // Callers get the current domain when the service was not isolated or after its
                // domain was released at shutdown.
                if (_oAppDomain != null)
                {
                    return _oAppDomain;
                }

                return AppDomain.CurrentDomain;
            }
        }

        private void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            using (DiagnosisBlock diagnosis = new DiagnosisBlock(string.Empty, DiagnosticsCategory.Service.Default))
            {
                AppDomain appDomain = (AppDomain)sender;
                var exception = e.ExceptionObject as Exception;
                // Wrapper exceptions are stripped before logging, so the message names the real
                // failure.
                var underlyingException = exception.GetUnderlyingException();
                diagnosis.LogError(
                    string.Format(
                        Resources.ErrorUnhandledException,
                        appDomain.FriendlyName,
                        underlyingException.GetExceptionDetails()));
            }
        }

        private void AppDomain_DomainUnload(object sender, EventArgs e)
        {
            using (DiagnosisBlock diagnosis = new DiagnosisBlock(string.Empty, DiagnosticsCategory.Service.Default))
            {
                AppDomain appDomain = (AppDomain)sender;
                diagnosis.LogInformation(
                    string.Format(
                        Resources.UnloadingAppDomain,
                        appDomain.FriendlyName));
            }
        }

        private void Service_StatusChanged(object source, EventArgs e)
        {
            using (DiagnosisBlock diagnosis = new DiagnosisBlock(string.Format("ServiceController::Service_StatusChanged({0})", this.Service.Registration.Name), DiagnosticsCategory.Service.Default))
            {
                IService service = source as IService;
                // The manager is told first. For a shutdown, the base manager drops this
                // controller from its map before the domain is queued below, so that call does not
                // unload it.
                _oManager.ServiceStatusChanged(service);

                ////////////////////////////////////////////////////////////////////////////////
                // Erase if shutdown.
                ////////////////////////////////////////////////////////////////////////////////
                if (service.Status == RunningStatus.Shutdown)
                {
                    diagnosis.LogInformation(string.Format(Resources.DisconnectFromService, this.Service.Registration.Name));
                    // Clearing the site breaks the link back to the manager set in
                    // OnCreateInstance.
                    service.Site = null;
                    if (_oAppDomain != null)
                    {
                        try
                        {
                            // Disconnect exception handling.
                            _oAppDomain.UnhandledException -= AppDomain_UnhandledException;
                            _oAppDomain.DomainUnload -= AppDomain_DomainUnload;

                            // Notify manager to free domain when convenient.
                            _oManager.NotifyFreeAppDomain(_oAppDomain);
                        }
                        finally
                        {
                            // The finally clears the field even if unhooking or queuing throws, so
                            // AppDomain falls back to the current domain and a repeated shutdown
                            // event does not queue the domain twice.
                            _oAppDomain = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create an isolated application domain for the service, or null when running locally.
        /// </summary>
        private AppDomain GetAppDomain(IRegisteredComponent registeredComponent)
        {
            using (DiagnosisBlock diagnosis = new DiagnosisBlock(string.Format("ServiceController::GetAppDomain({0})", registeredComponent.Name), DiagnosticsCategory.Service.Default))
            {
                // When the manager does not ask for isolation, the service runs in the current
                // domain and the caller receives null.
                if (!_oManager.RunIsolated())
                {
                    // Keep running in local context if save to do so.
                    return null;
                }

                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationName = "SF_" + registeredComponent.Name;
                // Shadow copying loads copies of the service assemblies, so the files in the
                // startup path are not locked.
                setup.ShadowCopyFiles = "true";
                // The startup path also serves as the domain's base directory.
                setup.ApplicationBase = registeredComponent.GetStartupPath();
                
                // *************************************************************** //
                // Load default if not specified.
                // Isolate in Internet zone.
                Evidence evidence = registeredComponent.Evidence;
                PermissionSet permissions = registeredComponent.Permissions;
                // Without registered evidence, the domain gets Internet-zone evidence and any
                // registered permissions are discarded, so the standard sandbox below decides.
                if (evidence == null)
                {
                    evidence = new Evidence();
                    evidence.AddHost(new Zone(SecurityZone.Internet));
                    permissions = null;
                }

                ////////////////////////////////////////////////////////////////////////////////
                // When sandboxing with the standard sandbox, we need to set permissions
                // to evidence isolated to the internet.
                if (permissions == null && evidence != null)
                {
                    // Also reached when evidence was registered without permissions; when both are
                    // registered, they are used unchanged.
                    permissions = SecurityManager.GetStandardSandbox(evidence);
                }

                ////////////////////////////////////////////////////////////////////////////////
                // Create application domain with evidence.
                string appDomainName = "SF_ServiceController_" + registeredComponent.Name;
                // For a component named Mail, the domain is called SF_ServiceController_Mail,
                // while its setup's application name is SF_Mail.
                AppDomain appDomain = AppDomain.CreateDomain(appDomainName, evidence, setup, permissions);
                diagnosis.LogInformation(string.Format(Resources.CreatingAppDomain, appDomain, registeredComponent.Name));
                return appDomain;
            }
        }
    }
}
