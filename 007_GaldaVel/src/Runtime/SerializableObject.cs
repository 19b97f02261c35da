using System;

namespace GaldaVel.Runtime
{
    /// <summary>
    /// Base class for objects that are marshalled by reference. Its lifetime
    /// service is disabled, so remoting leases on instances never expire.
    /// </summary>
    public class SerializableObject : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the SerializableObject class
        /// </summary>
        protected SerializableObject()
        {
        }

        /// <summary>
        /// Returns null so that the remoting lease never expires
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting runtime never collects the object, so it lives until
            // its AppDomain unloads.
            return null;
        }

        /// <summary>
        /// Releases the object's resources
        /// </summary>
        public void Dispose()
        {
            // GC.SuppressFinalize is not called here, and the type declares no finalizer.
            Dispose(true);
        }

        /// <summary>
        /// Releases the object's resources
        /// </summary>
        /// <param name="disposing">true when called from Dispose</param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
