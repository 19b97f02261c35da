/*
 * Base for service clients that holds a target Uri and an authorization header string for
 * subclasses to use. Both values may be null and stay settable after construction. Dispose does
 * nothing here unless a subclass overrides it.
 */
using System;
using GaldaVel.SData;

namespace GaldaVel.Client
{
	public abstract class ServiceProxy : IDisposable
	{
		#region Constructors

		// Constructors

		protected ServiceProxy() : this(null) { }
		protected ServiceProxy(Uri uri) : this(uri, null) { }
		protected ServiceProxy(Uri uri, string authorizationHeader)
		{
			Uri = uri;
			AuthorizationHeader = authorizationHeader;
		}

		#endregion

		#region Properties

		// AutoProperties

		public Uri Uri { get; set; }
		public string AuthorizationHeader { get; set; }

		#endregion

		#region IDisposeable
		
		// IDisposeable

		public void Dispose() { Dispose(true); }
		protected virtual void Dispose(Boolean disposing) { }

		#endregion
	}
}
