using System;
using System.Linq;
using System.ServiceModel;
using Microsoft.Practices.TransientFaultHandling;
using GaldaVel.Diagnostics;
using GaldaVel.Properties;
using GaldaVel.ServiceCall;

namespace GaldaVel.WCF
{
	public static class WCFChannelExtensions
	{
		static ExternalServiceCallConfiguration _config = Config.GetConfig().ExternalServiceConfiguration;

		/// <summary>
		/// Opens the client, runs work and closes it. On any failure the channel is aborted rather
		/// than closed, and the exception is rethrown.
		/// </summary>
		public static void SafeInvoke<T>(this T client, Action<T> work)
			where T : class, ICommunicationObject //this implies that that T must inherit from ICommunicationObject i.e. it is a channel a client
		{
			using (DiagnosisBlock diagnosis = new DiagnosisBlock("WCFChannelExtensions::SafeInvoke", DiagnosticsCategory.WCF.Default))
			{
				try
				{
					diagnosis.LogInformation(String.Format(Resources.InvokingServiceMethod, work.Method.Name));
					client.Open();
					work(client);
					client.Close();
				}
				catch (Exception ex)
				{
					diagnosis.LogException(ex);
					// Abort is used because Close on a faulted channel would throw again and hide
					// the original exception.
					client.Abort();
					throw;
				}
			}
		}
		public static RetryPolicy DefaultWCFPolicy()
		{
			return new RetryPolicy<WCFTransientErrorStrategy>(_config.RetryLimit, TimeSpan.FromSeconds(_config.IntervalInSeconds));
		}

	}

	public class WCFTransientErrorStrategy : ITransientErrorDetectionStrategy
	{
		/// <summary>
		/// Only timeouts are retried; other non-null exceptions are logged and are not retried.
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
