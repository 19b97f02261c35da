using System;
using Microsoft.Practices.TransientFaultHandling;
using GaldaVel.ServiceCall;

namespace GaldaVel.Soap
{
	/// <summary>
	/// Builds retry policies for SOAP calls from the external service configuration, which is read
	/// once when the type is first used.
	/// </summary>
	public static class SoapExtensions
	{
		static ExternalServiceCallConfiguration _config = Config.GetConfig().ExternalServiceConfiguration;

		public static RetryPolicy DefaultSoapPolicy()
		{
			return new RetryPolicy<SoapTransientErrorStrategy>(_config.RetryLimit, TimeSpan.FromSeconds(_config.IntervalInSeconds));
		}
	}

	public class SoapTransientErrorStrategy : ITransientErrorDetectionStrategy
	{
		/// <summary>
		/// Only a TimeoutException counts as transient; any other non-null exception is logged and
		/// is not retried.
		/// </summary>
		public bool IsTransient(Exception ex)
		{
			if (ex != null)
			{
				//Catch Timeout Exception only. We should never retry calls that result in failure due to any other errors.
				if (ex is TimeoutException)
					return true;
				CommunicationLogger.LogCommunicationException(ex); 
			}
			return false;
		}
	}
}
