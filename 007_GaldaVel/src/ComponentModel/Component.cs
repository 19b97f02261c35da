#pragma warning disable 1591      // Missing XML comment for publicly visible type member 

namespace GaldaVel.ComponentModel
{
    using System;
    using System.Reflection;
    using System.Security.Principal;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using GaldaVel.Diagnostics;
    using GaldaVel.Reflection;
    using GaldaVel.Runtime;
    using SM = GaldaVel.ServiceManager;

    /// <summary>
    /// The most basic component in the Framework.
    /// </summary>
    public abstract class Component : SerializableObject, IAsyncComponent
    {
        #region Constants

        /// <summary>
        /// Polling interval in milliseconds for ComponentStartupWatcher.
        /// </summary>
        private const int WaitInternal = 1;

        /// <summary>
        /// The default timeout for operations.
        /// </summary>
        public const Int32 DefaultTimeout = 60 * 1000;

        private const string ArgComponent = "component";
        #endregion

        #region Fields

        private IRegisteredComponent _oConfiguredRegistrationDetails;
        private Lazy<IRegisteredComponent> _oRegistrationDetails;
        private RunningStatus _eStatus = RunningStatus.Created;
        private ManualResetEventSlim _oStartedEvent = new ManualResetEventSlim();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the Component class.
        /// </summary>
        protected Component()
        {
            // Registration passed to Configure wins over a lookup by this type's
            // assembly-qualified name. Lazy caches the first result, so Configure must run before
            // Registration is first read (the Status setter and error messages read it), or the
            // configured details are never used.
            _oRegistrationDetails = new Lazy<IRegisteredComponent>(
                () =>
                    {
                        if (_oConfiguredRegistrationDetails != null)
                            return _oConfiguredRegistrationDetails;
                        using (var inspector = new RegisteredComponentInspector<RegisteredComponent>())
                            return inspector.GetRegisteredComponent(GetType().AssemblyQualifiedName);
                    }, true);
        }

        #endregion

        #region Component Instantiation

        /// <summary>
        /// Waits for a component to complete startup.
        /// </summary>
        /// <param name="component">The component being started</param>
        /// <returns>True if component successfully startup, otherwise false</returns>
        /// <exception cref="ArgumentNullException"/>
        internal static bool WaitForStartup(IComponent component)
        {
            #region Validation & Diagnosis
            if (component == null)
                throw new ArgumentNullException(ArgComponent);
            using (new DiagnosisBlock(String.Format("Component::WaitForStartup({0})", component.Registration.Name), DiagnosticsCategory.Component.Default))
            {
                if (component == null)
                    throw new ArgumentNullException(ArgComponent);
            #endregion

                // Checking here avoids starting a polling task for a component that is already
                // running.
                if (component.Status == RunningStatus.Running)   // If already started we're done, the check in Start() would be subject to a race condition...
                    return true;

                // A shut-down component never reaches Running, so there is nothing to wait for.
                if (component.Status != RunningStatus.Shutdown)
                {
                    var watcher = new ComponentStartupWatcher(component);
                    // The result of Wait is ignored. The final status check below decides the
                    // outcome, so a timeout returns false unless the component is Running.
                    watcher.Wait();
                }
                return (component.Status == RunningStatus.Running);
            }
        }

        /// <summary>
        /// Asynchronously starts up a component.
        /// </summary>
        /// <param name="component">The component being started</param>
        /// <exception cref="ArgumentNullException"/>
        internal static Task AsyncStart(IComponent component)
        {
            #region Validation
            if (component == null)
                throw new ArgumentNullException(ArgComponent);
            // Sets Starting on the caller's thread before the task is queued, so the status is no
            // longer Created by the time AsyncStart returns.
            if (component is IAsyncComponent && (component.Status == RunningStatus.Created || component.Status == RunningStatus.Stopped))
                ((IAsyncComponent)component).Starting();
            // Exceptions thrown by Start are captured in the returned task, not thrown to the
            // caller.
            var task = Task.Factory.StartNew(() => component.Start());
            #endregion

            return task;
        }

        void IAsyncComponent.Starting()
        {
            Status = RunningStatus.Starting;
        }

        #endregion

        #region Component Information

        /// <summary>
        /// This interface describes a component, with additional 
        /// support for information stored in the Registration.config file
        /// </summary>
        public IRegisteredComponent Registration { get { return GetSafeRegistrationDetails(); } }

        #endregion

        #region Component Management & Lifecycle

        /// <summary>
        /// How long to wait for our startup to finish, in milliseconds.
        /// </summary>
        public int StartupTimeout { get { return Component.DefaultTimeout; } }

        /// <summary>
        /// Called when the ComponentHost is configured.
        /// </summary>
        /// <param name="registeredComponent">The registration for this component</param>
        public void Configure(IRegisteredComponent registeredComponent)
        {
            if (registeredComponent == null)
                throw new ArgumentNullException("registeredComponent");
            OnConfigure(registeredComponent);
        }

        /// <summary>
        /// Get/set the current running statue of the component
        /// </summary>
        public RunningStatus Status
        {
            get { return _eStatus; }
            protected set
            {
                // Setting the same value does nothing: no log entry and no StatusChanged.
                if (_eStatus != value)
                {
                    using (var activity = new DiagnosisBlock(String.Empty, DiagnosticsCategory.Component.Status))
                    {
                        activity.LogInformation(String.Format(Properties.Resources.StatusChanging, Registration.Name, _eStatus, value));
                        _eStatus = value;
                        // Handlers run after the field is updated and inside the diagnosis block,
                        // on the thread that changed the status.
                        OnStatusChanged();
                    }
                }
            }
        }

        /// <summary>
        /// CanStop
        /// </summary>
        public bool CanStop { get { return OnCanStop(); } }

        /// <summary>
        /// CanPauseAndContinue
        /// </summary>
        public bool CanPauseAndContinue { get { return OnCanPauseAndContinue(); } }

        /// <summary>
        /// CanShutdown
        /// </summary>
        public bool CanShutdown { get { return OnCanShutdown(); } }

        /// <summary>
        /// Occurs when the Status property changes
        /// </summary>
        public event EventHandler StatusChanged;

        /// <summary>
        /// Stops processing in the service.
        /// </summary>
        public void Stop()
        {
            using (new DiagnosisBlock("Component::Stop", DiagnosticsCategory.Component.Default))
            {
                if (!CanStop)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorCannotStop, Registration.Name));
                // OnCanStop may be overridden to allow more states, so the state is checked again
                // here.
                if (_eStatus != RunningStatus.Running && _eStatus != RunningStatus.Paused)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorNotRunning, Registration.Name));
                Status = RunningStatus.Stopping;
                OnStop();
                Status = RunningStatus.Stopped;
            }
        }

        /// <summary>
        /// Shutdown the component.  At this point the component should
        /// not be used without being reconstructed and configured.
        /// </summary>
        public void Shutdown()
        {
            using (new DiagnosisBlock("Component::Shutdown", DiagnosticsCategory.Component.Default))
            {
                if (!CanShutdown)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorCannotShutdown, Registration.Name));
                // If the status is not Stopped, Stop runs first. With the default OnCanStop, any
                // status other than Running or Paused makes Stop throw.
                if (_eStatus != RunningStatus.Stopped)
                    Stop();
                // Covers overrides of OnStop or of the status that leave the component in some
                // state other than Stopped.
                if (_eStatus != RunningStatus.Stopped)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorNotStopped, Registration.Name));
                OnShutdown();
                Status = RunningStatus.Shutdown;
            }
        }

        /// <summary>
        /// Starts processing in the service.
        /// </summary>
        public void Start()
        {
            using (new DiagnosisBlock("Component::Start", DiagnosticsCategory.Component.Default))
            {
                if (_eStatus == RunningStatus.Running)
                    return;
                // Starting is accepted because AsyncStart sets it before Start runs on the worker
                // task.
                if (_eStatus != RunningStatus.Stopped && _eStatus != RunningStatus.Created && _eStatus != RunningStatus.Starting)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorCannotStart, Registration.Name, _eStatus));
                // Runs before any status change, so an exception here leaves the status as it was.
                OnBeforeStart();
                Status = RunningStatus.Starting;
                // If OnStart throws, the status stays Starting, and a waiting WaitForStartup keeps
                // polling until its timeout.
                OnStart();
                Status = RunningStatus.Running;
                // Runs after Running is set, so startup waiters may already have been released.
                OnStarted();
            }
        }

        /// <summary>
        /// Pauses processing in the service.
        /// </summary>
        public void Pause()
        {
            using (new DiagnosisBlock("Component::Pause", DiagnosticsCategory.Component.Default))
            {
                if (!CanPauseAndContinue)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorCannotPause, Registration.Name));
                if (_eStatus != RunningStatus.Running)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorNotRunning, Registration.Name));
                // OnPause runs before the status changes, so an exception leaves the component
                // Running. OnContinue below works the same way and leaves it Paused.
                OnPause();
                Status = RunningStatus.Paused;
            }
        }

        /// <summary>
        /// Resumes processing in the service.
        /// </summary>
        public void Continue()
        {
            using (new DiagnosisBlock("Component::Continue", DiagnosticsCategory.Component.Default))
            {
                if (!CanPauseAndContinue)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorCannotPause, Registration.Name));
                if (_eStatus != RunningStatus.Paused)
                    throw new InvalidOperationException(String.Format(Properties.Resources.ErrorNotPaused, Registration.Name));
                OnContinue();
                Status = RunningStatus.Running;
            }
        }

        /// <summary>
        /// Virtual method for customizing OnConfigure behavior.
        /// </summary>
        /// <param name="registeredComponent">The registration for this component</param>
        protected virtual void OnConfigure(IRegisteredComponent registeredComponent)
        {
            // Use the incoming registration details.
            _oConfiguredRegistrationDetails = registeredComponent;
            // Writes the field directly, so this change is neither logged nor raised through
            // StatusChanged. The assignment above must come first so that reading the registration
            // here returns the configured details.
            _eStatus = (RegisteredComponentExtensions.GetStartupMode(GetSafeRegistrationDetails()) == StartupMode.Disabled)
                ? RunningStatus.Disabled
                : RunningStatus.Created;
        }

        /// <summary>
        /// Determines whether the component can be stopped.
        /// </summary>
        protected virtual bool OnCanStop()
        {
            // The default allows Stop only from Running or Paused.
            return Status == RunningStatus.Running || Status == RunningStatus.Paused;
        }

        /// <summary>
        /// Determines whether the component can be paused and continued.
        /// </summary>
        protected virtual bool OnCanPauseAndContinue()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the component can be shut down.
        /// </summary>
        protected virtual bool OnCanShutdown()
        {
            return true;
        }

        /// <summary>
        /// Raises the StatusChanged event.
        /// </summary>
        protected virtual void OnStatusChanged()
        {
            if (StatusChanged != null)
                StatusChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// When implemented in a derived class, executes when the Start() method is 
        /// called by a component.
        /// </summary>
        protected virtual void OnBeforeStart()
        {
        }

        /// <summary>
        /// When implemented in a derived class, executes when the Start() method is 
        /// called by a component.
        /// </summary>
        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// When implemented in a derived class, executes after a component enters a 
        /// Running state.
        /// </summary>
        protected virtual void OnStarted()
        {
        }

        /// <summary>
        /// When implemented in a derived class, executes when the Stop method
        /// is called by a component.
        /// </summary>
        protected virtual void OnStop()
        {
        }

        /// <summary>
        /// When implemented in a derived class, executes when the component
        /// calls the Shutdown method.
        /// </summary>
        /// <remarks>
        ///	 Use this method to prepare your component to be unloaded and garbage collected until it is reconstructed and configured.
        /// </remarks>
        protected virtual void OnShutdown()
        {
        }

        /// <summary>
        /// When implemented in a derived class, executes when the Pause
        /// method is called by a component.
        /// </summary>
        protected virtual void OnPause()
        {
        }

        /// <summary>
        /// When implemented in a derived class, executes when the Continue
        /// method is called by a component.
        /// </summary>
        protected virtual void OnContinue()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create a component by loading an assembly and instantiating a type from inside it.
        /// </summary>
        public static TComponent CreateComponent<TComponent>(SM.IServiceProvider services, string location, string assemblyQualifiedName, string startupPath, params object[] args)
        {
            // Creates the component in the current application domain.
            return CreateComponent<TComponent>(services, AppDomain.CurrentDomain, location, assemblyQualifiedName, startupPath, args);
        }

        /// <summary>
        /// Create a component in the given application domain by loading an assembly and instantiating a type from inside it.
        /// </summary>
        public static TComponent CreateComponent<TComponent>(SM.IServiceProvider services, AppDomain appDomain, string location, string assemblyQualifiedName, string startupPath, params object[] args)
        {
            #region Validation
            using (var validation = new ValidationBlock())
            {
                validation.IsAssemblyQualifiedName("assemblyQualifiedName", assemblyQualifiedName, false);
                validation.IsFile("location", location, true, true);
                validation.IsFolder("startupPath", startupPath, true, true);
            }
            // A null domain falls back to the current one, so the overload above and a null
            // argument behave the same.
            if (appDomain == null)
                appDomain = AppDomain.CurrentDomain;
            #endregion

            using (new DiagnosisBlock(String.Format("Component::CreateComponent({0})", assemblyQualifiedName), DiagnosticsCategory.Component.Default))
            {
                // The resolver is needed only while the instance is created. It is disposed in
                // finally even when creation throws.
                var resolver = new AssemblyResolver(appDomain, startupPath);
                try
                {
                    int comma = assemblyQualifiedName.IndexOf(",");
                    string typeName = comma == -1 ? assemblyQualifiedName : assemblyQualifiedName.Substring(0, comma);
                    string assemblyName;
                    if (comma == -1)
                        assemblyName = typeName.Substring(0, typeName.LastIndexOf('.'));
                    else
                    {
                        int nextComma = assemblyQualifiedName.IndexOf(",", comma + 1);
                        if (nextComma == -1)
                            nextComma = assemblyQualifiedName.Length;
                        // Skips exactly two characters, the comma and one space, so a different
                        // separator shifts the assembly name.
                        assemblyName = assemblyQualifiedName.Substring(comma + 2, nextComma - comma - 2);
                    }
                    // With arguments, a matching constructor is chosen and the arguments are
                    // converted using the current thread's culture. Otherwise the parameterless
                    // constructor is used.
                    if (args != null && args.Length > 0)
                    {
                        return (TComponent)appDomain.CreateInstanceAndUnwrap(
                            assemblyName, typeName, false, BindingFlags.Default,
                            null, args, Thread.CurrentThread.CurrentCulture, null/*activationAttributes*/);
                    }

                    return (TComponent)appDomain.CreateInstanceAndUnwrap(assemblyName, typeName);
                }
                finally
                {
                    if (resolver != null)
                        resolver.Dispose();
                }
            }
        }

        /// <summary>
        /// Disables lifetime lease timeouts
        /// </summary>
        /// <returns>Null, to allow the object to live forever</returns>
        public override object InitializeLifetimeService()
        {
            // A null lease means remoting proxies to this object never expire.
            return null;    // Infinite Lifetime Lease Time per remoting spec
        }

        private IRegisteredComponent GetSafeRegistrationDetails()
        {
            return _oRegistrationDetails.Value;
        }

        #endregion

        #region Internal Classes

        /// <summary>
        /// Watches a component for startup to complete.
        /// </summary>
        private class ComponentStartupWatcher
        {
            #region Construction

            public ComponentStartupWatcher(IComponent component)
            {
                _component = component;
            }

            #endregion

            #region Methods

            public bool Wait()
            {
                Task watcher = Task.Factory.StartNew(StatusChangedProc);
                // Task.Wait returns true if the started Task completes; false if the timeout occurs.
                bool completed = watcher.Wait(_component.StartupTimeout);
                _finished = true;
                return completed;
            }

            private void StatusChangedProc()
            {
                // Only Running, Shutdown or the end of Wait ends the loop. Stopped, Disabled or a
                // stuck Starting keeps it polling every WaitInternal ms until Wait returns.
                while (!_finished && _component.Status != RunningStatus.Running && _component.Status != RunningStatus.Shutdown)
                    Thread.Sleep(WaitInternal);
            }

            #endregion

            #region Fields

            private IComponent _component;
            private volatile bool _finished;

            #endregion
        }

        #endregion
    }
}
