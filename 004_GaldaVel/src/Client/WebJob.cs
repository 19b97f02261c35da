/*
 * A Job that runs against a ServiceProxy subclass, where subclasses build their request in
 * OnCreateRequest. ThrowIfFailed turns a failed operation into a DiagnosesException. When it is
 * called from OnRun, Job.RunAsync catches that exception and stores it in Exception.
 */
using GaldaVel.SData;

namespace GaldaVel.Client
{
	public abstract class WebJob<TService, TResponse> : Job<TResponse>, IWebJob where TService : ServiceProxy
	{
		#region Prototypes

		// Prototypes

		protected abstract Request OnCreateRequest();

		#endregion

		#region Constructors

		// Constructors

		protected WebJob(TService service)
		{
			Service = service;
		}

		#endregion

		#region Properties

		// AutoProperties

		public TService Service { get; private set; }
		public Diagnoses Diagnoses { get; protected set; }

		#endregion

		#region Methods

		// Methods

		protected virtual void ThrowIfFailed<T>(RequestT<T> request) where T : Operation
		{
			var response = request.Operation;
			// On failure, the request's Diagnoses are kept on the job before throwing, so they
			// stay readable after the run.
			if (response.IsStatusSuccessful() == false)
			{
				Diagnoses = ((Request)request).Diagnoses;
				throw new DiagnosesException(Diagnoses, request.Operation.StatusCode);
			}
		}

		#endregion

		#region IDisposeable

		// IDisposeable

		protected override void Dispose(bool disposing) { base.Dispose(disposing); }

		#endregion
	}
}
