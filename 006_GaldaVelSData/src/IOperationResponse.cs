#region Using
using System.Collections.Specialized;
using System.Net;
using System.IO;
#endregion

namespace GaldaVel.SData {
    /// <summary>
    /// Helper interface for <see cref="SDataOperation"/> implementors
    /// </summary>
    public interface IOperationResponse {
        /// <summary>
        /// Gets the status code for the response.
        /// </summary>
        System.Net.HttpStatusCode StatusCode { get; }
        /// <summary>
        /// returns a <see cref="Stream"/> object for the <see cref="System.Net.WebResponse"/>.
        /// </summary>
        /// <returns>A <see cref="Stream"/> object for the <see cref="System.Net.WebResponse"/>.</returns>
        Stream GetResponseStream();
        
        /// <summary>
        /// Gets the location for the response
        /// </summary>
        string Location { get; }

        /// <summary>
        /// Gets the content type of the response.
        /// </summary>
        /// <returns><see cref="MediaType"/> value.</returns>
        MediaType GetContentType();
        
        /// <summary>
        /// Gets the etag for the response.
        /// </summary>
        /// <returns><see cref="string"/> representation of the etag.</returns>
        string GetETag();

        /// <summary>
        /// Gets the ouput headers for the response
        /// </summary>
        NameValueCollection GetResponseHeaders();

    }
}
