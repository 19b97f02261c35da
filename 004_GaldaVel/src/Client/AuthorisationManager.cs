/*
 * Runs an authorisation request inside a separate, freshly created AppDomain and exposes its
 * outcome. The constructor validates the client id and scope, builds the child domain with
 * GetAppDomain and creates an AuthorisationManagerWrapper there. BeginAuthorisationAsync copies
 * the settings onto that wrapper, runs its BeginAuthorisation through the domain's DoCallBack and
 * reads the result back from the domain's data. Result and exception live in fields that
 * IsAuthorised combines. Dispose comes last, because it tears down the wrapper and unloads the
 * domain.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Threading.Tasks;
using Sage.Authorisation.Client;
using GaldaVel.Client.Properties;

namespace GaldaVel.Client
{
    [Guid("F2325E44-489B-457E-8363-5E109F054969")]
    [ComVisible(true)]
    [Serializable]
    public class AuthorisationManager : IAuthorisationManager, IDisposable
    {
        #region Constants

        /// <summary>
        /// Format string for the child domain's name; GetAppDomain fills the placeholder with a new
        /// Guid.
        /// </summary>
        private const string AppDomainName = "SSOAppDomain_{0}";

        #endregion

        #region Private Field Members

        private string _clientId;
        private string _scope;
        /// <summary>
        /// Set by the latest BeginAuthorisationAsync run; cleared at the start of each run and on
        /// Dispose.
        /// </summary>
        private IAuthorisationResult _authorisationResult;

        [NonSerialized]
        private AppDomain _appDomain;

        private AuthorisationManagerWrapper _authManagerWrapper;
        /// <summary>
        /// Holds whatever the last run threw; while set, IsAuthorised is false regardless of the
        /// result.
        /// </summary>
        private Exception _authorisationException;

        #endregion
        
        #region Constructor

        /// <summary>
        /// Creates an instance of the AuthorisationManager.
        /// </summary>
        /// <param name="clientId">The ClintId that the authorisation request will be made with.</param>
        /// <param name="scope">The Scope that the authorisation request will be made with.</param>
        public AuthorisationManager(string clientId, string scope)
        {
            _clientId = clientId;
            _scope = scope;

            // Null or empty for either value throws before any AppDomain is created.
            if (string.IsNullOrEmpty(_clientId) || string.IsNullOrEmpty(_scope))
            {
                throw new ArgumentException(Resources.ClientIdAndScopeMustBePassedToAuthorisationManager);
            }

            // Create an AppDomain for the operation
            _appDomain = GetAppDomain();

            // Also create the AuthorisationManagerWrapper for the operation
            _authManagerWrapper = (AuthorisationManagerWrapper)_appDomain.CreateInstanceAndUnwrap(
                typeof(AuthorisationManagerWrapper).Assembly.FullName,
                typeof(AuthorisationManagerWrapper).FullName);
        }
        #endregion

        #region Public Implementation of the IAuthorisationManager Interface
        public IAuthorisationResult AuthorisationResult
        {
            get { return _authorisationResult; }
            internal set { _authorisationResult = value; }
        }

        public Exception AuthorisationException
        {
            get { return _authorisationException; }
            internal set { _authorisationException = value; }
        }

        public bool IsAuthorised
        {
            get
            {
                // True only with no stored exception, a result present and a non-empty
                // AccessToken; during a run both fields are null, so it reads false.
                return (_authorisationException == null && _authorisationResult != null && !string.IsNullOrEmpty(_authorisationResult.AccessToken));
            }
        }

        public bool SuppressInteractive { get; set; }

        public Task<IAuthorisationResult> BeginAuthorisationAsync()
        {
            // Clearing both fields first keeps IsAuthorised false until this run finishes and
            // stops a previous outcome from mixing with this one.
            _authorisationException = null;
            _authorisationResult = null;

            Task<IAuthorisationResult> t = Task.Factory.StartNew<IAuthorisationResult>(() =>
            {
                try
                {
                    _authManagerWrapper.ClientId = _clientId;
                    _authManagerWrapper.Scope = _scope;
                    // Read inside the task, so the value that counts is the one when the task
                    // runs, not when BeginAuthorisationAsync was called.
                    _authManagerWrapper.SuppressInteractive = SuppressInteractive;
                    _appDomain.DoCallBack(_authManagerWrapper.BeginAuthorisation);
                    // Reads what the callback left in the child domain's data under the key
                    // AuthorisationResult; GetData returns null if nothing was stored.
                    _authorisationResult = (IAuthorisationResult)_appDomain.GetData("AuthorisationResult");
                }
                catch (Exception ex)
                {
                    // Every exception is captured here instead of faulting the task, so on failure
                    // the task completes with null and the exception sits in
                    // AuthorisationException.
                    _authorisationException = ex;
                }

                return _authorisationResult;
            });
            
            return t;
        }

        #endregion

        public IAuthorisationResult BeginAuthorisation()
        {
            // Blocks until the task finishes; since the task catches its own exceptions, a failure
            // shows as a null return, not a throw.
            return BeginAuthorisationAsync().Result;
        }

        #region Private Methods

        private AppDomain GetAppDomain()
        {
            // Define the AppDomain Setup
            AppDomainSetup setup = new AppDomainSetup();
            // The child domain probes for assemblies in the folder holding the wrapper's assembly
            // and reads the same configuration file as the host domain.
            setup.ApplicationBase = Path.GetDirectoryName(typeof(AuthorisationManagerWrapper).Assembly.Location);
            setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

            // The Evidence passed to the CreateDomain method is used to set the permissions for the new AppDomain
            Evidence evidence = new Evidence(AppDomain.CurrentDomain.Evidence);
            evidence.AddAssembly(new ApplicationDirectory(Assembly.GetExecutingAssembly().FullName));

            // Adds MyComputer zone evidence only when no Zone host evidence exists yet, so a zone
            // the host already carries is kept as it is.
            var hosts = evidence.GetHostEnumerator();
            var hasZone = false;
            while (hosts.MoveNext())
                hasZone |= hosts.Current is Zone;
            if (!hasZone)
            {                
                evidence.AddHost(new Zone(System.Security.SecurityZone.MyComputer));
            }

            // Create a new AppDomain with a unique name (Guid) so that different instances of the library
            // do not interfere with each other
            AppDomain appDomain = AppDomain.CreateDomain(string.Format(AppDomainName, Guid.NewGuid()), evidence, setup);

            // Add event handler for the AppDomain AssemblyResolve
            appDomain.AssemblyResolve += new ResolveEventHandler(appDomain_AssemblyResolve);
            // The same handler is attached to the host domain as well, so requests for the
            // wrapper's assembly raised in either domain are answered from its file.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(appDomain_AssemblyResolve);

            return appDomain;
        }

        private Assembly appDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                // Only an exact full-name match on the wrapper's assembly is answered, by loading
                // its file; any other name, or a load failure swallowed by the empty catch,
                // returns null.
                if (args.Name == typeof(AuthorisationManagerWrapper).Assembly.FullName)
                {
                    return Assembly.LoadFile(typeof(AuthorisationManagerWrapper).Assembly.Location);
                }
            }
            catch 
            {
            }
            return null;
        }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Clean up our references
            if (_authorisationResult != null)
            {
                _authorisationResult = null;
            }

            _authorisationException = null;

            // The wrapper's Dispose runs through DoCallBack before the domain is unloaded, since
            // nothing can run in it after AppDomain.Unload.
            if (_appDomain != null && _authManagerWrapper != null)
            {
                _appDomain.DoCallBack(_authManagerWrapper.Dispose);
                _authManagerWrapper = null;
            }

            if (_appDomain != null)
            {
                AppDomain.Unload(_appDomain);
            }
        }
        #endregion
    }

    [Guid("6337F334-AC1D-4597-A343-F0BDFE4042EE")]
    [ComVisible(true)]
    public class AuthorisationManagerFactory : IAuthorisationManagerFactory
    {
        /// <summary>
        /// Each call builds a new manager and therefore a new child AppDomain, which the caller
        /// must dispose.
        /// </summary>
        public IAuthorisationManager GetAuthorisationManager(string clientId, string scope)
        {
            return new AuthorisationManager(clientId, scope);
        }
    }
}
