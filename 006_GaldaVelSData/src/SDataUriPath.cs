using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace GaldaVel.SData
{
    /// <summary>
    /// A helper class allowing easy access to standard Uri path segments without having to use the Uri class.
    /// </summary>
    public class SDataUriPath : IEnumerable<string>
    {
        #region Locals

        private List<string> _segments;

        #endregion

        /// <summary>
        /// Constructor to build a new SData uri path
        /// </summary>
        public SDataUriPath()
            : this(null as string)
        {
        }

        /// <summary>
        /// Constructor to build a new SData uri path
        /// </summary>
        /// <param name="uri">a Uri to parse for path segments</param>
        public SDataUriPath(Uri uri)
            : this(uri.ToString())
        {
        }

        /// <summary>
        /// Constructor to build a new SData uri path
        /// </summary>
        /// <param name="path">an SDataUriPath to create a new path from</param>
        public SDataUriPath(SDataUriPath path)
            : this(path.ToString())
        {
        }

        /// <summary>
        /// Constructor to build a new SData uri path
        /// </summary>
        /// <param name="uri">an SDataUri to parse path segments from</param>
        public SDataUriPath(SDataUri uri)
            : this(uri.ToString())
        {
        }

        /// <summary>
        /// Constructor to build a new SData uri path
        /// </summary>
        /// <param name="uri">a string Uri to parse into path segments</param>
        public SDataUriPath(string uri)
            : this(uri == null ? null : new Uri(uri).Segments)
        {
        }

        /// <summary>
        /// Constructor to build a new SData uri path
        /// </summary>
        /// <param name="segments">a string array acting as a set of preparsed segements</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SDataUriPath(string[] segments)
        {
            Parse(segments);
        }

        #region Public Properties

        /// <summary>
        /// Indexer to allow access to the segment items in the path
        /// </summary>
        /// <param name="segment">the segment item to get/set</param>
        /// <returns>a string path segment</returns>
        public string this[int segment]
        {
            get
            {
                // Any index outside the list reads as an empty string instead of throwing, so
                // callers can probe past the end.
                if (segment < 0 || segment >= _segments.Count)
                {
                    return string.Empty;
                }

                return _segments[segment];
            }
            set
            {
                // Writing past the end never throws; the gap is filled with empty strings first.
                // With 2 segments, setting index 4 adds empty entries at 2 and 3, then the value
                // at 4. A negative index falls to the else branch and throws from List.
                if (segment >= _segments.Count)
                {
                    // If the segment array index is outside
                    // the current segment list, we need to
                    // pad out the segment list with empty
                    // strings up until we get to the
                    // item we're trying to set.
                    while (segment > _segments.Count)
                    {
                        _segments.Add(string.Empty);
                    }

                    _segments.Add(value);
                }
                else
                {
                    _segments[segment] = value;
                }
            }
        }

        /// <summary>
        /// The "$service" method, if any, specified in this path.
        /// </summary>
        /// <returns>
        /// If a Service method path is specified, a non-empty string,
        /// otherwise an empty string.
        /// </returns>
        public string ServiceMethod
        {
            get
            {
                // Returns the segment right after the first "$service" (matched ignoring case). If
                // "$service" is the last segment, or absent, the result is an empty string.
                bool fServiceFound = false;
                foreach (string segment in _segments)
                {
                    if (fServiceFound)
                    {
                        return segment;
                    }
                    if (segment.Equals(PathSegments.Service, StringComparison.InvariantCultureIgnoreCase))
                    {
                        fServiceFound = true;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Convenient exposure of the list counter
        /// </summary>
        public int Count
        {
            get { return _segments.Count; }
        }

        /// <summary>
        /// Retrieve just the end portion of this path if it indeed represents a
        /// batch definition.
        /// </summary>
        public bool IsBatch
        {
            get { return EndsWith(PathSegments.Batch); }
        }

        /// <summary>
        /// Retrieve just the ending portion of this path if it indeed represents one
        /// of the various schema sets... e.g. contract, resource, raw.
        /// </summary>
        public bool IsSchemas
        {
            get { return EndsWith(PathSegments.Schemas); }
        }

        /// <summary>
        /// Retrieve just the ending portion of this path if it indeed represents query collection.
        /// </summary>
        public bool IsQueries
        {
            get { return EndsWith(PathSegments.Queries); }
        }

        /// <summary>
        /// Returns true if the path points to an application method.
        /// </summary>
        public bool IsService
        {
            get
            {
                foreach (string segment in _segments)
                {
                    if (segment.Equals(PathSegments.Service, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieve an array of the actual segments
        /// </summary>
        /// <returns>a string array</returns>
        public string[] ToArray()
        {
            return _segments.ToArray();
        }

        /// <summary>
        /// Method for removing a segment at a given segment index
        /// </summary>
        /// <param name="index">index to remove</param>
        public void RemoveAt(int index)
        {
            _segments.RemoveAt(index);
        }

        /// <summary>
        /// Method for inserting a new segment value at a given segment index
        /// </summary>
        /// <param name="index">index to add</param>
        /// <param name="segment">the value to insert</param>
        public void Insert(int index, string segment)
        {
            _segments.Insert(index, segment);
        }

        /// <summary>
        /// Method for adding a new segment value at the end of the segments
        /// </summary>
        /// <param name="segment">the value to add</param>
        public void Append(string segment)
        {
            _segments.Add(segment);
        }

        /// <summary>
        /// Method for adding a collection of new segments to the end of the segments
        /// </summary>
        /// <param name="collection">a set of segments to add to the path</param>
        public void AppendRange(IEnumerable<string> collection)
        {
            _segments.AddRange(collection);
        }

        /// <summary>
        /// Method for clearing out / reseting the segment list
        /// </summary>
        public void Clear()
        {
            _segments.Clear();
        }

        /// <summary>
        /// Method for checking if the path ends with the segment supplied
        /// </summary>
        /// <param name="pathSegment">the string to check if the path ends with, case insignificant</param>
        /// <returns>true if the last segement matches, false if not</returns>
        public bool EndsWith(string pathSegment)
        {
            // On an empty path Count - 1 is -1, which the indexer turns into an empty string, so
            // this compares against "" rather than throwing.
            return String.Compare(this[Count - 1], pathSegment, true) == 0;
        }

        /// <summary>
        /// Method for checking if the path starts with the segment supplied
        /// </summary>
        /// <param name="pathSegment">the string to check if the path starts with, case insignificant</param>
        /// <returns>true if the first segement matches, false if not</returns>
        public bool StartsWith(string pathSegment)
        {
            // On an empty path this[0] is an empty string, so only an empty argument can match.
            return String.Compare(this[0], pathSegment, true) == 0;
        }

        #endregion

        #region Parse Methods

        private void Parse(string[] segments)
        {
            // The list is created before the null check so a null input still leaves an empty,
            // usable path.
            _segments = new List<string>();
            List<string> list = new List<string>();

            /* do not use the 'escaped' property of uri as that will call UnescapeDataString
            * internally. The way to avoid this behaviour inside Uri, is not to use it at all
            * since there is no other API. To avoid double unescaping internally. */
            foreach (string segment in segments ?? new string[0])
            {
                // Uri.Segments keeps the trailing slash on each segment, for example "a/". The
                // slash is removed before unescaping so an escaped "%2F" inside a segment survives
                // as a real "/" in the value.
                string unescapedSegment = Uri.UnescapeDataString(segment.Replace("/", string.Empty));
                // The root segment "/" becomes empty after the slash is removed and is dropped, so
                // index 0 is always the first real segment.
                if (!string.IsNullOrEmpty(unescapedSegment))
                {
                    list.Add(unescapedSegment);

                }
            }

            if (segments != null)
            {
                // With null input this is skipped and _segments stays the empty list created
                // above.
                _segments = list.ToList();
            }

            // Runs from the constructor, so an override sees a derived class before its own
            // constructor body has run. It receives a copy, so changing the array does not change
            // _segments.
            OnParse(_segments.ToArray());
        }

        /// <summary>
        /// A virtual method prior to setting the segments to allow a derived object to 
        /// handle pathing in their Uri in a more complex way than the base implementation.
        /// /// </summary>
        /// <param name="segments">segments</param>
        protected virtual void OnParse(string[] segments)
        {
        }

        #endregion

        #region Overrides Of Object

        /// <summary>
        /// Standard string representation of the path, each segment prefixed with a slash
        /// </summary>
        /// <returns>standard string representation</returns>
        public override string ToString()
        {
            // Each segment is written with a leading slash, for example ["a","b"] gives "/a/b". No
            // escaping is applied, so a segment that holds "/" reads as two segments if parsed
            // again.
            const string segmentPattern = "{0}{1}";

            StringBuilder segmentContent = new StringBuilder();
            foreach (string segment in _segments)
            {
                // Null segments, which the indexer and Insert can store, are skipped here. Empty
                // segments still produce a bare "/".
                if (segment != null)
                {
                    segmentContent.Append(
                        string.Format(segmentPattern,
                                  "/",
                                  segment));
                }
            }

            return segmentContent.ToString();
        }

        #endregion

        #region Implementation of IEnumerable

        /// <summary>
        /// Standard Enumerator accessor
        /// </summary>
        /// <returns>an enumerator of string</returns>
        public IEnumerator<string> GetEnumerator()
        {
            return _segments.GetEnumerator();
        }

        /// <summary>
        /// Standard Enumerator accessor
        /// </summary>
        /// <returns>an enumerator of object</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _segments.GetEnumerator();
        }

        #endregion

        #region Public Constants

        /// <summary>
        /// Constants for the SData keyword path segments.
        /// </summary>
        public static class PathSegments
        {
            public const string KeyWordIdentifier = "$";
            public const string Schemas = "$schema";
            public const string Service = "$service";
            public const string Queries = "$queries";
            public const string Batch = "$batch";
        }

        #endregion
    }
}
