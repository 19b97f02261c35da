/*
 * Wraps a standard Uri so that an SData address can be read back as a path object and a query
 * object, and rebuilt with a replacement query. It also carries a maximum count into every query
 * it parses. The constructors that take a query object first cut the old query off the address
 * string and append the new one, and only then call the base Uri. GetPath and GetQuery parse the
 * current string on each call, so a changed query only takes effect through a new SDataUri. The
 * maximum count is written to, and read back from, the serialization data.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// Class that represents a URI for an SData request.
    /// </summary>
    ///<remarks>
    ///http://hostname/path/to/file[;parameters][?query][#fragment]
    ///</remarks>
    [Serializable]
    public class SDataUri : Uri, ISerializable
    {
        private const string MaximumCountName = "_maximumCount";

        #region Protected Members

        /// <summary>
        /// Passed to every SDataUriQuery that OnGetQuery creates; constructors that don't take a
        /// value use 50.
        /// </summary>
        private int _maximumCount;

        #endregion

        #region Constructor, Destructors, Finalization

        public SDataUri(Uri uri)
            : this(uri == null ? null : uri.ToString())
        {
        }

        public SDataUri(Uri uri, int maximumCount)
            : this(uri == null ? null : uri.ToString(), maximumCount)
        {
        }

        public SDataUri(string uri)
            : this(uri, 50)
        {
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SDataUri(string uri, int maximumCount)
            : base(uri)
        {
            _maximumCount = maximumCount;
            // The parsed results are thrown away, but the path and query parsers still run against
            // the new address at construction time.
            GetPath(); // get the path
            GetQuery();
        }

        public SDataUri(Uri uri, SDataUriQuery query)
            : this(uri, query, 50)
        {
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SDataUri(Uri uri, SDataUriQuery query, int maximumCount)
            : base(ReplaceQuery(uri, query))
        {
            _maximumCount = maximumCount;
            GetPath(); // get the path
            GetQuery();
        }

        protected SDataUri(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restores the count that GetObjectData stored under the same name.
            _maximumCount = info.GetInt32(MaximumCountName);
        }

        #endregion

        #region Public Methods

        public SDataUriPath GetPath()
        {
            return OnGetPath(ToString());
        }

        public SDataUriQuery GetQuery()
        {
            return OnGetQuery(ToString());
        }

        #endregion

        #region Protected Methods

        protected virtual SDataUriPath OnGetPath(string uri)
        {
            return new SDataUriPath(uri);
        }

        protected virtual SDataUriQuery OnGetQuery(string uri)
        {
            // Builds a fresh query object from the full string on every call, so editing the
            // result leaves this Uri unchanged.
            return new SDataUriQuery(uri, _maximumCount);
        }
        #endregion

        #region System.Runtime.Serialization.ISerializable
        /// <summary>
        /// This declares a new virtual method alongside the base one; the interface is
        /// re-implemented below so formatters also serialize the maximum count.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(MaximumCountName, _maximumCount);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }
        #endregion

        private static string ReplaceQuery(Uri uri, SDataUriQuery query)
        {
            var path = uri.ToString();

            var queryIndex = path.IndexOf("?");
            if (queryIndex >= 0)
            {
                path = path.Substring(0, queryIndex);
            }

            // A null query leaves the address with no query at all.
            if (query != null)
                path = String.Format("{0}{1}{2}", path, "?", query);

            return path;
        }

    }
}
