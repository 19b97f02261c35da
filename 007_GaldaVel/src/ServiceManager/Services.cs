using System;
using System.Collections.Generic;

using GaldaVel.ComponentModel;
using GaldaVel.Diagnostics;
using GaldaVel.Properties;

namespace GaldaVel.ServiceManager
{
	/// <summary>
	/// Defines a collection of services that provide their services
	/// to the services that are part of the <see cref="IServiceManager"/>. 
	/// </summary>
	public class Services : Service, IServices
	{
		#region Constructor

		/// <summary>  
		/// Creates a new instance of a <see cref="Services"/>.
		/// </summary>
		/// <param name="manager">
		/// The <see cref="IServiceManager"/> the components are part of.
		/// </param>
		/// <param name="registeredServices">
		/// Collection of (service) components to load.
		/// </param>
		public Services(IServiceManager manager, IRegisteredServices registeredServices) : base(manager)
		{
			if (manager == null)
				throw new ArgumentNullException(nameof(manager));

			if (registeredServices == null)
				throw new ArgumentNullException(nameof(registeredServices));

			_oRegistered = registeredServices;
			_oServiceProvider = new ServiceProvider(manager, _oRegistered);
		}
		#endregion

		#region Remove

		/// <summary>
		/// Removes a <see cref="IService"/> from this <see cref="IServices"/>. 
		/// </summary>
		/// <param name="service">
		/// The <see cref="IService"/> to remove.
		/// </param>
		public void Remove(IService service)
		{
			if (service == null)
				throw new ArgumentNullException(nameof(service));

			_oServiceProvider.UnregisterService(service);
		}

		#endregion

		#region Running

		/// <summary>
		/// Gets a <see cref="IEnumerable{T}"/> that can be used to iterate
		/// through the <see cref="IServices"/> that are currently running.
		/// </summary>
		/// <value>
		/// A <see cref="IEnumerable{T}"/> that can be used to iterate
		/// through the <see cref="IServices"/> that are currently running.
		/// </value>
		public IEnumerable<IService> Running
		{
			get { return _oServiceProvider.Services; }
		}

		#endregion

		#region Methods

		/// <summary>
		///   Get a service but based on the <see cref="IServiceProvider"/> of
		///   the <see cref="IServiceManager"/> that created this service.
		/// </summary>
		/// <typeparam name="TService">
		///   Type of service to retrieve.
		/// </typeparam>
		/// <param name="type">
		///   The type (assembly qualified name) to retrieve.
		/// </param>
		/// <returns>
		///   <typeparamref name="TService"/> or <c>null</c> if the service could not
		///   be found, was shut down, or is unavailable for some reason.
		/// </returns>
		protected override TService OnGetService<TService>(String type)
		{
			return _oServiceProvider.GetService<TService>(type);
		}

		#endregion

		#region Start, Stop, Shutdown, Pause, Continue

		/// <summary>
		/// Services already held by the provider start first; then every registration whose startup
		/// mode is Startup is resolved by its assembly qualified name and started, skipping any that
		/// resolve to null.
		/// </summary>
		protected override void OnStart()
		{
			using (new DiagnosisBlock("Services::OnStart", DiagnosticsCategory.Service.Default))
			{
				foreach (var service in _oServiceProvider.Services)
					service.StartService();

				foreach (IRegisteredComponent registration in _oRegistered)
				{
					if (registration.GetStartupMode() == StartupMode.Startup)
					{
						IService service = GetService<IService>(registration.AssemblyQualifiedName);
						if (service != null)
							service.StartService();
					}
				}
				base.OnStart();
			}
		}

		protected override void OnStop()
		{
			using (new DiagnosisBlock("Service::OnStop", DiagnosticsCategory.Service.Default))
			{
				// A snapshot is taken so that stopping a service, which may unregister it, does
				// not change the collection being enumerated.
				var array = ToArray();

				foreach (IService service in array)
					service.StopService();

				base.OnStop();
			}
		}

		protected override void OnShutdown()
		{
			using (new DiagnosisBlock("Service::OnShutdown", DiagnosticsCategory.Service.Default))
			{
				var array = ToArray();

				// Every service is checked before any is shut down, so one that cannot shut down
				// throws while all of them are still running.
				foreach (IService service in array)
				{
					if (!service.CanShutdown)
						throw new InvalidOperationException(String.Format(Resources.ErrorCannotShutdown, service.Registration.Name));
				}

				foreach (IService service in array)
					service.ShutdownService();

				base.OnShutdown();
			}
		}

		protected override void OnPause()
		{
			using (new DiagnosisBlock("Service::OnPause", DiagnosticsCategory.Service.Default))
			{
				var array = ToArray();

				// All services are checked before any is paused, so a refusal leaves none of them
				// paused.
				foreach (IService service in array)
				{
					if (!service.CanPauseAndContinue)
						throw new InvalidOperationException(String.Format(Resources.ErrorCannotPause, service.Registration.Name));
				}

				// This loop walks the live provider collection rather than the snapshot that was
				// checked, so a service added after the check is paused unchecked.
				foreach (IService service in _oServiceProvider.Services)
					service.PauseService();
			}
		}

		protected override void OnContinue()
		{
			using (new DiagnosisBlock("Service::OnContinue", DiagnosticsCategory.Service.Default))
			{
				var array = ToArray();

				foreach (IService service in array)
				{
					// Continue uses the same CanPauseAndContinue check and the same error text as
					// pause.
					if (!service.CanPauseAndContinue)
						throw new InvalidOperationException(String.Format(Resources.ErrorCannotPause, service.Registration.Name));
				}

				foreach (IService service in _oServiceProvider.Services)
					service.ContinueService();
			}
		}

		/// <summary>
		/// Copies the provider's services into an array so callers can iterate while services
		/// change state.
		/// </summary>
		private IService[] ToArray()
		{
			List<IService> services = new List<IService>();
			foreach (var service in _oServiceProvider.Services)
				services.Add(service);

			return services.ToArray();
		}
		#endregion

		#region Fields

		private ServiceProvider _oServiceProvider;
		private IRegisteredServices _oRegistered;
		#endregion

	}
}
