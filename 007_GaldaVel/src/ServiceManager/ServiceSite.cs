using System;

namespace GaldaVel.ServiceManager
{
	/// <summary>
	///   Provides a (limited)site to a service manager (that owns the service)
	///   to services that are created by the service manager.
	/// </summary>
	public class ServiceSite : AbstractServiceProvider, IServiceSite
	{
		#region Constructor
		/// <summary>
		///   Creates a new instance of a <see cref="ServiceSite"/>.
		/// </summary>
		/// <param name="serviceProvider">
		///   Parent service provider of the site.
		/// </param>
		/// <param name="service">
		///   <see cref="IService"/> this site is created for.
		/// </param>
		public ServiceSite(IServiceProvider serviceProvider, IService service)
		{
			if (service == null)
				throw new ArgumentNullException(nameof(service));

			if (serviceProvider == null)
				throw new ArgumentNullException(nameof(serviceProvider));

			_oServiceProvider = serviceProvider;
			Service = service;
		}
		#endregion

		#region Service

		/// <summary>
		///   Gets or sets <see cref="IService"/> this site is created for.
		/// </summary>
		/// <value>
		///   A <see cref="IService"/> this site is created for.
		/// </value>
		public IService Service { get; set; }

		#endregion

		#region Methods

		/// <summary>
		///   Overridable method that can be used by inheritors
		///   to retrieve a service.
		/// </summary>
		/// <typeparam name="TService">
		///   Type of service to retrieve.
		/// </typeparam>
		/// <param name="type">
		///   The type (assembly qualified name) of the service to retrieve.
		/// </param>
		/// <returns>
		///   <typeparamref name="TService"/> or <c>null</c> if the service could not
		///   be found, was shut down, or is unavailable for some reason.
		/// </returns>
		/// <exception cref="InvalidCastException">
		///   In case the given <typeparamref name="TService"/> does not match the
		///   actual requested service.
		/// </exception>
		/// <exception cref="MissingAssemblyException">
		///   In case the assembly to load the service from can not be loaded.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		///   In case the service has already been shut down.
		/// </exception>
		/// <exception cref="Exception">
		///   In case an exception was thrown while shutting down
		///   the services.
		/// </exception>
		/// <exception cref="OutOfMemoryException">
		///   In case there was not enough memory when creating the service.
		/// </exception>
		protected override TService OnGetService<TService>(string type)
		{
			// When the site's own service is the parent provider, it returns the default instead
			// of asking itself, which avoids endless recursion.
			if ((object)Service == (object)_oServiceProvider)
				return default(TService);

			// Lookups go to the parent provider, so a service resolves its siblings through the
			// manager that created it.
			return _oServiceProvider.GetService<TService>(type);
		}
		#endregion

		#region Fields

		private IServiceProvider _oServiceProvider;
		#endregion
	}
}
