/*
 * Extends UriBuilder so that the path and query of an SData address can be set or read as
 * SDataUriPath and SDataUriQuery objects. The result is then produced as an SDataUri. Each public
 * method delegates to a protected virtual hook. The setters return the builder itself, so calls
 * can be chained before ToUri.
 */
using System;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData
{
    /// <summary>
    /// Builds a Uri for an SData request.
    /// </summary>
    public class SDataUriBuilder : UriBuilder
    {
        public SDataUriBuilder()
            : base()
        {
        }

        /// <summary>
        /// A null uri fails on ToString before the base constructor runs.
        /// </summary>
        public SDataUriBuilder(Uri uri)
            : this(uri.ToString())
        {
        }

        public SDataUriBuilder(SDataUri uri)
            : this(uri.ToString())
        {
        }

        public SDataUriBuilder(string uri)
            : base(uri)
        {
        }

        #region Public Methods

        public SDataUri ToUri()
        {
            return OnToUri();
        }

        public SDataUriBuilder SetPath(SDataUriPath path)
        {
            return OnSetPath(path);
        }

        public SDataUriBuilder SetQuery(SDataUriQuery query)
        {
            return OnSetQuery(query);
        }

        public SDataUriPath GetPath()
        {
            return OnGetPath();
        }

        public SDataUriQuery GetQuery()
        {
            return OnGetQuery();
        }

        #endregion

        #region Protected Methods

        protected virtual SDataUri OnToUri()
        {
            // Uses the SDataUri constructor that sets a maximum count of 50.
            return new SDataUri(Uri);
        }

        protected virtual SDataUriBuilder OnSetPath(SDataUriPath path)
        {
            // Replaces the builder's path with the string form of the path object.
            Path = path.ToString();
            return this;
        }

        protected virtual SDataUriBuilder OnSetQuery(SDataUriQuery query)
        {
            Query = query.ToString();
            return this;
        }

        protected virtual SDataUriPath OnGetPath()
        {
            return new SDataUriPath(Uri);
        }

        protected virtual SDataUriQuery OnGetQuery()
        {
            // Parses the query from the builder's current Uri, so it reflects any earlier SetPath
            // or SetQuery call.
            return new SDataUriQuery(Uri);
        }

        #endregion
    }
}
