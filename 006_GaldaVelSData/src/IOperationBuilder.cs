#region Using
using System.IO;
#endregion

namespace GaldaVel.SData {
    /// <summary>
    /// Helper interface for <see cref="SDataOperation"/> implementors
    /// </summary>
    public interface IOperationBuilder {
        /// <summary>
        /// Sets the type of the request to be performed
        /// </summary>
        /// <param name="verb"><see cref="RequestVerb">SData Request Verb</see>.</param>
        void SetMethod(RequestVerb verb);
        /// <summary>
        /// Sets the content type using a <see cref="MediaType"/> value
        /// </summary>
        /// <param name="mediaType"><see cref="MediaType"/></param>
        void SetContentType(MediaType mediaType);
        
        /// <summary>
        /// Sets the etag for the request
        /// </summary>
        /// <param name="etag"><see cref="string"/> representation of the etag.</param>
        void SetETag(string etag);

        /// <summary>
        /// Sets the expected response content types
        /// </summary>
        /// <param name="accept"><see cref="string"/> of comma and/or space separated
        /// media types.
        /// </param>
        void SetAccept(string accept);
        /// <summary>
        /// returns a <see cref="Stream"/> object for the <see cref="System.Net.WebRequest"/>.
        /// </summary>
        /// <returns>A <see cref="Stream"/> object for the <see cref="System.Net.WebRequest"/>.</returns>
        Stream GetRequestStream();
    }
}
