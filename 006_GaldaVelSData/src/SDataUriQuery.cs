using System;
using System.Collections.Generic;
using System.Text;
using GaldaVel.SData.Expressions;
using System.Text.RegularExpressions;
using System.Net;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData
{
    /// <summary>
    /// <see cref="SDataUriQuery"/> is a class that represents the querystring-based
    /// options supported by the SData specification.  Creating an instance by passing
    /// an Uri or URI string instance in the constructor will automatically parse out all
    /// of the SData options.
    /// </summary>
    /// <remarks>
    /// This class implements IEnumerable&lt;KeyValuePair&lt;string, string&gt;&gt; so it behaves
    /// very much as if it were a dictionary.
    /// </remarks>
    public class SDataUriQuery : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Minimum value for 'count' argument.
        /// </summary>
        public const int MinimumCount = 1;

        /// <summary>
        /// Maximum default value for 'count' argument.
        /// </summary>
        public const int DefaultMaximumCount = 50;

        private const string OrderByPattern = "\\s?(?<property>[^,\\s]*)\\s?(?<direction>[^,\\s]*)";

        #region Local Variables

        private IDictionary<string, string> _pairs;

        private bool _bWhereExpressionRequiresParse;
        private IExpression _oWhereExpression;

        private bool _bIncludeNodeRequiresParse = true;
        private InclusionNode _oInclusionNode;

        private int _maximumCount;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for initializing a new query instance.
        /// </summary>
        public SDataUriQuery()
            : this((IDictionary<string, string>)null)
        {
        }

        /// <summary>
        /// Constructor for initializing a new query instance.
        /// </summary>
        /// <param name="maximumCount">maximum value for count argument</param>
        public SDataUriQuery(int maximumCount)
            : this((IDictionary<string, string>)null, maximumCount)
        {
        }

        /// <summary>
        /// Constructor for initializing a new query instance, using supplied string to initialize query values.
        /// This method will parse the URI string into SData query options and populate the dictionary.
        /// </summary>
        /// <param name="uri">string uri to parse into sdata query options</param>
        public SDataUriQuery(string uri)
            : this(new Uri(uri))
        {
        }

        /// <summary>
        /// Constructor for initializing a new query instance, using supplied string to initialize query values.
        /// This method will parse the URI string into SData query options and populate the dictionary.
        /// </summary>
        /// <param name="uri">string uri to parse into sdata query options</param>
        /// <param name="maximumCount">maximum value for count argument</param>
        public SDataUriQuery(string uri, int maximumCount)
            : this(new Uri(uri), maximumCount)
        {
        }

        /// <summary>
        /// Constructor for initializing a new query instance, using supplied uri to seed dictionary.
        /// This method will parse the URI into SData query options and populate the dictionary.
        /// </summary>
        /// <param name="uri">uri to parse for sdata query options</param>
        public SDataUriQuery(Uri uri)
            : this(UriQueryParser.Parse(uri.Query))
        {
        }

        /// <summary>
        /// Constructor for initializing a new query instance, using supplied uri to seed dictionary.
        /// This method will parse the URI into SData query options and populate the dictionary.
        /// </summary>
        /// <param name="uri">uri to parse for sdata query options</param>
        /// <param name="maximumCount">maximum value for count argument</param>
        public SDataUriQuery(Uri uri, int maximumCount)
            : this(UriQueryParser.Parse(uri.Query), maximumCount)
        {
        }

        /// <summary>
        /// Constructor for initializing a new query instance, using supplied list of Key/Value query pairs.
        /// </summary>
        /// <param name="pairs">list of key/value pairs to initialize options with</param>
        public SDataUriQuery(IDictionary<string, string> pairs)
            : this(pairs, DefaultMaximumCount)
        {
        }

        /// <summary>
        /// Constructor for initializing a new query instance, using supplied list of Key/Value query pairs.
        /// </summary>
        /// <param name="pairs">list of key/value pairs to initialize options with</param>
        /// <param name="maximumCount">maximum value for count argument</param>
        public SDataUriQuery(IDictionary<string, string> pairs, int maximumCount)
        {
            // Must be set before ValidateCount, which clamps to this value.
            _maximumCount = maximumCount;
            _bWhereExpressionRequiresParse = true;

            if (pairs != null)
            {
                // The supplied dictionary is kept by reference, not copied, so changes made here
                // are visible to the caller and the other way round.
                _pairs = pairs;
            }
            else
            {
                _pairs = new Dictionary<string, string>();
            }

            // A missing or too-large count is written back as the maximum, so after construction
            // the "count" key is present. A count below MinimumCount throws a BadRequest error.
            ValidateCount();
        }

        #endregion

        #region Indexers

        /// <summary>
        /// Returns the value associated with the 'name' parameter.
        /// </summary>
        /// <param name="index">the name of the property to set / get</param>
        /// <returns>the string query value</returns>
        public string this[string index]
        {
            get
            {
                // A missing key returns null rather than throwing.
                _pairs.TryGetValue(index, out string value);
                return value;
            }
            set
            {
                // Key names are compared exactly, so a change to "Where" in other letter cases
                // does not mark the cached expression stale.
                if (index == "where")
                {
                    _bWhereExpressionRequiresParse = true;
                }
                else if (index == "include" || index == "exclude")
                {
                    _bIncludeNodeRequiresParse = true;
                }

                // Assigning null removes the key entirely, so it will not appear in ToString.
                if (value == null)
                {
                    _pairs.Remove(index);
                }
                else
                {
                    _pairs[index] = value;
                }
            }
        }

        #endregion

        #region Getter/Setter Properties

        /// <summary>
        /// Gets or sets the 'orderby' SData query option.
        /// </summary>
        public string OrderBy
        {
            get { return this[QueryArgNames.OrderBy]; }
            set { this[QueryArgNames.OrderBy] = value; }
        }

        /// <summary>
        /// Gets the parsed 'orderby' SData query option, or null if the option wasn't specified.
        /// </summary>
        public PropertySort[] OrderByParsed
        {
            get
            {
                string orderBy = OrderBy;
                if (string.IsNullOrEmpty(orderBy))
                {
                    return null;
                }

                List<PropertySort> result = new List<PropertySort>();
                // Each match is an optional space, a property, an optional space, then an optional
                // direction, with commas ending the match. "name desc, age" gives name descending
                // and age ascending.
                for (Match m = OrderByRegEx.Match(orderBy); m.Success; m = m.NextMatch())
                {
                    string property = m.Groups["property"].Value;
                    // The pattern can match empty text, for example between a comma and the next
                    // item, so empty property matches are skipped.
                    if (property.Length == 0)
                    {
                        continue;
                    }

                    bool descending = false;
                    string direction = m.Groups["direction"].Value;
                    if (!string.IsNullOrEmpty(direction))
                    {
                        // Any direction other than DESC, in any letter case, including text that
                        // is not ASC, is read as ascending.
                        descending = direction.ToUpper() == "DESC";
                    }

                    result.Add(new PropertySort(property, descending));
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the 'where' SData query option.
        /// </summary>
        public string Where
        {
            get { return this[QueryArgNames.Where]; }
            set { this[QueryArgNames.Where] = value; _bWhereExpressionRequiresParse = true; }
        }

        /// <summary>
        /// Gets the parsed query expression of the 'where' SData query option.
        /// </summary>
        public IExpression WhereExpression
        {
            get
            {
                if (_bWhereExpressionRequiresParse)
                {
                    // The flag is cleared before parsing, so if ExpressionHelper.Parse throws,
                    // later reads return the previous cached expression instead of trying again.
                    _bWhereExpressionRequiresParse = false;
                    string where = Where;

                    if (string.IsNullOrEmpty(where))
                    {
                        _oWhereExpression = null;
                    }
                    else
                    {
                        _oWhereExpression = ExpressionHelper.Parse(where);
                    }
                }

                return _oWhereExpression;
            }
        }

        /// <summary>
        /// Gets or sets the 'thumbnail' SData query option.
        /// </summary>
        public bool Thumbnail
        {
            get
            {
                string thumbnail = this[QueryArgNames.Thumbnail];
                // A missing or unparsable value reads as false. This getter cannot tell absent
                // apart from "false".
                if (!string.IsNullOrEmpty(thumbnail) && bool.TryParse(thumbnail, out bool thumbnails))
                {
                    return thumbnails;
                }

                return false;
            }

            set { this[QueryArgNames.Thumbnail] = value.ToString(); }
        }

        /// <summary>
        /// Gets or sets the '_includeContent' SData query option.
        /// </summary>
        public bool? IncludeContent
        {
            get
            {
                string includeContent = this[QueryArgNames.IncludeContent];
                // Unlike Thumbnail, an absent or invalid value gives null, so "not given" can be
                // told apart from false.
                if (includeContent != null && bool.TryParse(includeContent, out bool includeContent2))
                {
                    return includeContent2;
                }

                return null;
            }

            set { this[QueryArgNames.IncludeContent] = value.HasValue ? value.ToString() : null; }
        }

        /// <summary>
        /// Gets or sets the 'count' SData query option.
        /// </summary>
        public int? Count
        {
            get
            {
                string count = this[QueryArgNames.Count];
                // A non-numeric count reads as null, and ValidateCount then replaces it with the
                // maximum.
                if (!string.IsNullOrEmpty(count) && int.TryParse(count, out int count2))
                {
                    return count2;
                }

                return null;
            }
            set
            {
                // Null removes the key, then validation puts the maximum back, so Count is never
                // left unset after this setter runs.
                this[QueryArgNames.Count] = !value.HasValue ? null : value.ToString();
                ValidateCount();
            }
        }

        /// <summary>
        /// Gets or sets the 'startIndex' SData query option.
        /// </summary>
        public int? StartIndex
        {
            get
            {
                string startIndex = this[QueryArgNames.StartIndex];
                if (startIndex != null && int.TryParse(startIndex, out int startIndex2))
                {
                    return startIndex2;
                }

                return null;
            }
            // Setting null removes the option.
            set { this[QueryArgNames.StartIndex] = value?.ToString(); }
        }

        /// <summary>
        /// Gets or sets the 'language' SData query option.
        /// </summary>
        public string Language
        {
            get { return this[QueryArgNames.Language]; }
            set { this[QueryArgNames.Language] = value; }
        }

        /// <summary>
        /// Gets or sets the 'format' SData query option.
        ///
        /// This "format" is in fact rarely provided in SData, and the request's
        /// Accepts http header is normally used instead.
        /// </summary>
        public MediaType? Format
        {
            get
            {
                string format = this[QueryArgNames.Format];
                if (format != null && MediaTypeNames.TryGetShortMediaType(format, out MediaType type))
                {
                    return type;
                }

                return null;
            }

            set
            {
                // This removes the key directly, so it skips the indexer's cache flag logic, which
                // is not needed for "format".
                if (value == null)
                {
                    _pairs.Remove(QueryArgNames.Format);
                }
                else
                {
                    this[QueryArgNames.Format] = MediaTypeNames.GetShortMediaType(value.Value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'precedence' SData query option.
        /// </summary>
        public int? Precedence
        {
            get
            {
                string precedence = this[QueryArgNames.Precedence];
                if (!string.IsNullOrEmpty(precedence) && int.TryParse(precedence, out int precedence2))
                {
                    return precedence2;
                }

                return null;
            }
            set { this[QueryArgNames.Precedence] = value.HasValue ? value.ToString() : null; }
        }

        /// <summary>
        /// Gets or sets the 'include' SData query option.
        /// </summary>
        public string Include
        {
            get { return this[QueryArgNames.Include]; }
            set { this[QueryArgNames.Include] = value; _bIncludeNodeRequiresParse = true; }
        }

        /// <summary>
        /// Gets or sets the 'exclude' SData query option.
        /// </summary>
        public string Exclude
        {
            get { return this[QueryArgNames.Exclude]; }
            set { this[QueryArgNames.Exclude] = value; _bIncludeNodeRequiresParse = true; }
        }

        /// <summary>
        /// Gets the parsed query expression of the 'include' and 'exclude' SData query option.
        /// </summary>
        public InclusionNode InclusionTree
        {
            get
            {
                if (_bIncludeNodeRequiresParse)
                {
                    _bIncludeNodeRequiresParse = false;
                    // Built lazily from include, exclude, precedence and select. Changes made
                    // through the indexer to "select" or "precedence" do not mark this cache
                    // stale.
                    _oInclusionNode = InclusionNode.CreateInclusionTree(Include, Exclude, Precedence, Select);
                }

                return _oInclusionNode;
            }

            set
            {
                if (value == null)
                {
                    // Each setter marks the tree for rebuild, so the next read parses the new
                    // arguments instead of returning this node.
                    Include = null;
                    Exclude = null;
                }
                else
                {
                    Include = value.GetIncludeArgument();
                    Exclude = value.GetExcludeArgument();
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'includeSchema' SData query option.
        /// </summary>
        public bool IncludeSchema
        {
            get
            {
                string includeSchema = this[QueryArgNames.IncludeSchema];
                if (!string.IsNullOrEmpty(includeSchema) && bool.TryParse(includeSchema, out bool includeSchema2))
                {
                    return includeSchema2;
                }

                return false;
            }

            set { this[QueryArgNames.IncludeSchema] = value.ToString(); }
        }

        /// <summary>
        /// Gets or sets the 'trackingID' SData query option.
        /// </summary>
        public string TrackingId
        {
            get { return this[QueryArgNames.TrackingId]; }
            set { this[QueryArgNames.TrackingId] = value; }
        }

        /// <summary>
        /// Gets or sets the 'search' SData query option.
        /// </summary>
        public string Search
        {
            get { return this[QueryArgNames.Search]; }
            set { this[QueryArgNames.Search] = value; }
        }

        /// <summary>
        /// Gets or sets the 'select' SData query option.
        /// 
        /// The 'select' option is described as 'the list of select[ed] properties' in the SData 
        /// protocol (p. 33) and is a synonym for 'include'.
        /// </summary>
        /// 
        /// <remarks>This property supports setting a null value.</remarks>
        public string Select
        {
            get { return this[QueryArgNames.Select]; }
            set { this[QueryArgNames.Select] = value; }
        }

        /// <summary>
        /// Gets or sets the 'returnDelta' SData query option.
        /// </summary>
        public bool ReturnDelta
        {
            get
            {
                string content = this[QueryArgNames.ReturnDelta];
                if (!string.IsNullOrEmpty(content) && bool.TryParse(content, out bool returnDelta))
                {
                    return returnDelta;
                }

                return false;
            }

            set { this[QueryArgNames.ReturnDelta] = value.ToString(); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the SData query options request an asynchronous request,
        /// by checking for the existence of the 'trackingId' query option.
        /// </summary>
        public bool IsAsync
        {
            // Any non-empty trackingID makes the request asynchronous. Its value is not checked.
            get { return !string.IsNullOrEmpty(TrackingId); }
        }

        #endregion

        /// <summary>
        /// Overloaded method for returning an enumerator of KeyValuePair.
        /// </summary>
        /// <returns>an enumerator of KeyValuePair</returns>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _pairs.GetEnumerator();
        }

        /// <summary>
        /// Overloaded method for returning an enumerator of IEnumerator.
        /// </summary>
        /// <returns>an enumerator of IEnumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _pairs.GetEnumerator();
        }

        /// <summary>
        /// Overriden .NET-helper method that provides a string representation of this Query.
        /// </summary>
        /// <returns>encoded string representation of the query.</returns>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in _pairs)
            {
                if (result.Length > 0)
                {
                    result.Append("&");
                }

                string key = Uri.EscapeDataString(pair.Key);
                // Both key and value are percent-escaped, so the output can be parsed as a query
                // string. Order follows the dictionary's own enumeration.
                string value = Uri.EscapeDataString(pair.Value);

                result.Append(key);
                result.Append("=");
                result.Append(value);
            }

            return result.ToString();
        }

        #region Helper Methods

        private void ValidateCount()
        {
            int? count = Count;

            // Null and values above the maximum both become the maximum. Writing through the Count
            // setter calls this method again, and the second pass finds a valid value, so it stops
            // after one level.
            if (count > _maximumCount || !count.HasValue)
            {
                Count = _maximumCount;
                return;
            }

            // Zero or negative counts are rejected as a bad request instead of being clamped.
            if (count < MinimumCount)
            {
                throw new DiagnosesException(Resources.ErrorMinimumCountInvalid, HttpStatusCode.BadRequest);
            }
        }

        #endregion

        public class PropertySort
        {
            public PropertySort(string property, bool descending)
            {
                _strProperty = property;
                _bDescending = descending;
            }

            #region Locals

            private string _strProperty;
            private bool _bDescending;

            #endregion

            #region Public Properties

            public string Property
            {
                get { return _strProperty; }
            }

            public bool Descending
            {
                get { return _bDescending; }
            }

            #endregion

            #region Overrides Of Object

            public override string ToString()
            {
                return string.Format("{0} {1}", _strProperty, _bDescending ? "DESC" : "ASC");
            }

            #endregion
        }

        public class InclusionNode
        {
            /// <summary>
            /// Values are ordered from least to most included. Default means nothing was said about
            /// the node. StructureOnly and AtLeastStructure mark path steps rather than a full
            /// include.
            /// </summary>
            public enum InclusionLevel
            {
                Default,
                Exclude,
                StructureOnly,
                AtLeastStructure,
                Include,
                Full
            }

            private InclusionLevel _eLevel;
            private Dictionary<string, InclusionNode> _oChildren;
            private int? _iPrecedence;
            private bool _bIncludeDescriptors;

            public const string AllChildrenPath = "$children";
            public const string DescriptorsPath = "$descriptors";
            public const string ChildrenPath = "*";

            /// <summary>
            /// Include and exclude arguments are comma separated lists of paths. Each path is split
            /// on either slash, so "a/b" and "a\b" are the same.
            /// </summary>
            public static char[] ArgumentSeparator = new char[] { ',' };
            public static char[] PathSeparator = new char[] { '/', '\\' };

            public InclusionLevel Level
            {
                get { return _eLevel; }
                set { _eLevel = value; }
            }

            public Dictionary<string, InclusionNode> Children
            {
                // Child names are matched ignoring case, so adding "Name" and "name" to the same
                // node throws.
                get { return _oChildren ?? (_oChildren = new Dictionary<string, InclusionNode>(StringComparer.InvariantCultureIgnoreCase)); }
            }

            public int? Precedence
            {
                get { return _iPrecedence; }
            }

            public bool IncludeDescriptors
            {
                get { return _bIncludeDescriptors; }
            }

            public InclusionNode()
            {
            }

            public InclusionNode(InclusionLevel level)
            {
                _eLevel = level;
            }

            public InclusionNode(InclusionLevel level, bool includeDescriptors)
            {
                _eLevel = level;
                _bIncludeDescriptors = includeDescriptors;
            }

            public InclusionNode GetChild(string name)
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                // A Full node answers for every name with itself, so the whole subtree below it is
                // Full.
                if (_eLevel == InclusionLevel.Full)
                {
                    // we always include full subtrees
                    return this;
                }

                if (_oChildren == null)
                {
                    // if we do not have any children then we return null
                    return null;
                }

                _oChildren.TryGetValue(name, out InclusionNode result);
                return result;
            }

            public void AddChild(string name, InclusionNode child)
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                if (child == null)
                {
                    throw new ArgumentNullException("child");
                }

                // Add throws on a duplicate name. SetChild replaces the existing child instead.
                Children.Add(name, child);
            }

            public void SetChild(string name, InclusionNode child)
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                if (child == null)
                {
                    throw new ArgumentNullException("child");
                }

                Children[name] = child;
            }

            public static IEnumerable<string> InclusionList(InclusionNode inclusionNode)
            {
                List<string> list = new List<string>();

                InclusionNode node = inclusionNode;
                if (node != null)
                {
                    foreach (KeyValuePair<string, InclusionNode> pair in node.Children)
                    {
                        list.Add(pair.Key);
                        list.AddRange(InclusionList(pair.Value));
                    }
                }

                return list;
            }

            public static InclusionNode CreateInclusionTree(string includeArgument)
            {
                return CreateInclusionTree(includeArgument, null, null, null);
            }

            public static InclusionNode CreateInclusionTree(string includeArgument, string excludeArgument, int? precedenceArgument, string selectArgument)
            {
                // With no arguments at all the tree is null. An empty select string still builds a
                // tree, because select is checked against null only.
                if (string.IsNullOrEmpty(includeArgument)
                     && string.IsNullOrEmpty(excludeArgument)
                     && !precedenceArgument.HasValue
                     && selectArgument == null)
                {
                    return null;
                }

                string[][] includePaths = SplitArgument(includeArgument);
                string[][] excludePaths = SplitArgument(excludeArgument);
                string[][] selectPaths = SplitArgument(selectArgument);

                RootInclusionNode rootNode = new RootInclusionNode(includeArgument, excludeArgument, precedenceArgument, selectArgument);

                bool bIncludeAll = false;
                bool bIncludeDescriptors = false;

                // Make a pass through the includes collecting "*" settings as flags and
                // removing these entries as they are not actually property or relationship
                // names, but rather special commands. These will be processed below.
                for (int i = 0; i < includePaths.Length; i++)
                {
                    string[] includeSegments = includePaths[i];
                    if (includeSegments.Length == 1)
                    {
                        // Only single-segment entries are special. "$children" found deeper in a
                        // path is treated as a normal name.
                        if (includeSegments[0] == InclusionNode.AllChildrenPath)
                        {
                            bIncludeAll = true;
                            // Entries set to null here are skipped by the include loop below.
                            includePaths[i] = null;
                        }
                        else if (includeSegments[0] == InclusionNode.DescriptorsPath)
                        {
                            bIncludeDescriptors = true;
                            includePaths[i] = null;
                        }
                    }
                }

                // With a non-empty select, "$children" does not make the root Full, and any
                // precedence is dropped.
                if (!string.IsNullOrEmpty(selectArgument))
                {
                    // The presence of 'select' means we ignore any value for 'includeContent'
                    rootNode._eLevel = InclusionLevel.AtLeastStructure;

                    // Options like $precedence do not operate with $select
                    precedenceArgument = null;

                    foreach (string[] selectSegments in selectPaths)
                    {
                        AddSelectPath(rootNode, selectSegments);
                    }
                }
                else
                {
                    if (bIncludeAll)
                    {
                        rootNode._eLevel = InclusionLevel.Full;
                    }
                }

                // Includes run before excludes, so an exclude of a node already at Include throws
                // the include/exclude clash. The reverse order also throws, from AddIncludePath.
                foreach (string[] includePath in includePaths)
                {
                    if (includePath == null)
                    {
                        continue;
                    }

                    AddIncludePath(rootNode, includePath);
                }

                foreach (string[] excludePath in excludePaths)
                {
                    AddExcludePath(rootNode, excludePath);
                }

                // Descriptors and precedence are applied last so they reach every node that
                // include, select and exclude created.
                if (bIncludeDescriptors)
                {
                    SetIncludeDescriptors(rootNode);
                }

                if (precedenceArgument != null)
                {
                    SetPrecedence(rootNode, precedenceArgument.Value);
                }

                return rootNode;
            }

            private static void SetIncludeDescriptors(InclusionNode node)
            {
                node._bIncludeDescriptors = true;
                if (node._oChildren != null && node._oChildren.Count > 0)
                {
                    foreach (InclusionNode child in node._oChildren.Values)
                    {
                        SetIncludeDescriptors(child);
                    }
                }
            }

            private static void SetPrecedence(InclusionNode node, int precedence)
            {
                node._iPrecedence = precedence;
                if (node._oChildren != null && node._oChildren.Count > 0)
                {
                    foreach (InclusionNode child in node._oChildren.Values)
                    {
                        SetPrecedence(child, precedence);
                    }
                }
            }

            private static void AddIncludePath(InclusionNode rootNode, string[] includeSegments)
            {
                InclusionNode currentNode = rootNode;

                for (int i = 0; i < includeSegments.Length; i++)
                {
                    bool last = i == includeSegments.Length - 1;
                    string name = includeSegments[i];

                    InclusionNode targetNode = currentNode.GetChild(name);

                    if (targetNode == null)
                    {
                        // A new node at the end of a path is Include. New nodes along the way are
                        // AtLeastStructure, so the parents are emitted only as far as needed to
                        // reach it.
                        if (last)
                        {
                            targetNode = new InclusionNode(InclusionLevel.Include);
                        }
                        else
                        {
                            targetNode = new InclusionNode(InclusionLevel.AtLeastStructure);
                        }

                        currentNode.AddChild(name, targetNode);
                    }
                    else if (last)
                    {
                        // An item named in both include and exclude is rejected.
                        if (targetNode.Level == InclusionLevel.Exclude)
                        {
                            // SDATA Includes and excludes cannot be simultaneously included for the same item

                            throw new ApplicationException(Resources.ErrorIncludeExcludeClash);
                        }

                        targetNode.Level = InclusionLevel.Include;
                    }
                    else
                    {
                        switch (targetNode.Level)
                        {
                            // A node that was excluded but is now on the path to an include keeps
                            // only its structure.
                            case InclusionLevel.Exclude:
                            case InclusionLevel.StructureOnly:
                                targetNode.Level = InclusionLevel.StructureOnly;
                                break;

                            case InclusionLevel.Default:
                            case InclusionLevel.AtLeastStructure:
                                targetNode.Level = InclusionLevel.AtLeastStructure;
                                break;

                            case InclusionLevel.Include:

                                // an included item stays included

                                targetNode.Level = InclusionLevel.Include;
                                break;
                        }
                    }

                    currentNode = targetNode;
                }
            }

            private static void AddSelectPath(InclusionNode rootNode, string[] selectSegments)
            {
                InclusionNode currentNode = rootNode;

                for (int i = 0; i < selectSegments.Length; i++)
                {
                    bool bIsLastSegment = i == selectSegments.Length - 1;
                    string name = selectSegments[i];

                    if (bIsLastSegment && name == ChildrenPath)
                    {
                        currentNode.Level = InclusionLevel.Include;
                        continue;
                    }

                    InclusionNode targetNode = currentNode.GetChild(name);

                    if (targetNode == null)
                    {
                        targetNode = new InclusionNode(InclusionLevel.AtLeastStructure);
                        currentNode.AddChild(name, targetNode);
                    }

                    currentNode = targetNode;
                }
            }

            private static void AddExcludePath(InclusionNode rootNode, string[] excludeSegments)
            {
                InclusionNode currentNode = rootNode;

                for (int i = 0; i < excludeSegments.Length; i++)
                {
                    bool last = i == excludeSegments.Length - 1;
                    string name = excludeSegments[i];

                    InclusionNode targetNode = currentNode.GetChild(name);

                    if (targetNode == null)
                    {
                        if (last)
                        {
                            targetNode = new InclusionNode(InclusionLevel.Exclude);
                        }
                        else
                        {
                            // Middle nodes of an exclude path stay at Default, so excluding "a/b"
                            // does not change whether "a" is included.
                            targetNode = new InclusionNode();
                        }

                        currentNode.AddChild(name, targetNode);
                    }
                    else if (last)
                    {
                        switch (targetNode.Level)
                        {
                            // Excluding a node that only holds structure for an include keeps it
                            // as structure only.
                            case InclusionLevel.StructureOnly:
                            case InclusionLevel.AtLeastStructure:
                                targetNode.Level = InclusionLevel.StructureOnly;
                                break;

                            case InclusionLevel.Default:
                                targetNode.Level = InclusionLevel.Exclude;
                                break;

                            case InclusionLevel.Include:
                                throw new ApplicationException(Resources.ErrorIncludeExcludeClash);
                        }
                    }

                    currentNode = targetNode;
                }
            }

            private static string[][] SplitArgument(string argument)
            {
                // Only null gives no paths. An empty string splits into one path with one empty
                // segment.
                if (argument == null)
                {
                    return new string[0][];
                }

                string[] includes = argument.Split(ArgumentSeparator);
                string[][] includePaths = new string[includes.Length][];

                for (int i = 0; i < includes.Length; i++)
                {
                    includePaths[i] = includes[i].Split(PathSeparator);
                }

                return includePaths;
            }

            public string GetIncludeArgument()
            {
                List<string> items = new List<string>();
                FormatArgument(items, null, this, InclusionLevel.Include);
                return string.Join(",", items.ToArray());
            }

            public string GetExcludeArgument()
            {
                List<string> items = new List<string>();
                FormatArgument(items, null, this, InclusionLevel.Exclude);
                return string.Join(",", items.ToArray());
            }

            /// <summary>
            /// Walks the tree and collects paths whose level matches. For includes, the return
            /// value tells the parent that this branch held only structure steps, so it can be
            /// written once as the parent path.
            /// </summary>
            private static bool FormatArgument(ICollection<string> items, string path, InclusionNode node, InclusionLevel level)
            {
                bool captureChildren = false;

                if (path != null)
                {
                    if (node.Level == level)
                    {
                        items.Add(path);
                    }

                    // An AtLeastStructure node with no included descendants still has to appear in
                    // the include list, so it is added as its own path.
                    if (node.Level == InclusionLevel.AtLeastStructure)
                    {
                        captureChildren = true;
                        if (level == InclusionLevel.Include && (node._oChildren == null || node._oChildren.Count == 0))
                        {
                            items.Add(path);
                            captureChildren = false;
                        }
                    }
                }

                if (node._oChildren != null && node._oChildren.Count > 0)
                {
                    foreach (KeyValuePair<string, InclusionNode> child in node._oChildren)
                    {
                        // always recurse through the tree so we re-arrange branches correctly.
                        if (!FormatArgument(items, path != null ? path + "/" + child.Key : child.Key, child.Value, level))
                        {
                            // but force the branch not to be collapsed to its root as above
                            captureChildren = false;
                        }
                    }

                    // The root has a null path and is never written itself.
                    if (level == InclusionLevel.Include && captureChildren)
                    {
                        if (path != null)
                        {
                            items.Add(path);
                            captureChildren = false;
                        }
                    }
                }

                return captureChildren;
            }

            /// <summary>
            /// Tests the root inclusion tree against a property to determine whether it is included
            /// </summary>
            /// <param name="parentNode">the root node</param>
            /// <param name="childNode">the property or navigation entry - may be null just to test root node</param>
            /// <param name="propertyPrecedence">the precedence of the property or navigation entry</param>
            /// <param name="includeByDefault">whether to include property by default</param>
            /// <returns>true if property included</returns>
            public static bool IsIncluded(InclusionNode parentNode, InclusionNode childNode, int propertyPrecedence, bool includeByDefault)
            {
                // With no tree, only the default setting and the child's precedence decide.
                if (parentNode == null)
                {
                    if (includeByDefault)
                    {
                        return InclusionNode.IsIncludedByPrecedence(
                            propertyPrecedence,
                            childNode == null ? null : childNode.Precedence);
                    }

                    return false;
                }

                switch (parentNode.Level)
                {
                    case InclusionLevel.Full:
                        return IsIncludedByPrecedence(
                            propertyPrecedence,
                            childNode == null ? parentNode.Precedence : childNode.Precedence);

                    case InclusionLevel.AtLeastStructure:
                    case InclusionLevel.StructureOnly:
                        // Under a structure-level parent only children that were named explicitly
                        // are included.
                        return childNode != null && childNode.Level != InclusionLevel.Exclude;

                    default:
                        // Otherwise we need to look at the specific child node

                        if (childNode == null || childNode.Level == InclusionLevel.Default)
                        {
                            if (includeByDefault)
                            {
                                return InclusionNode.IsIncludedByPrecedence(
                                    propertyPrecedence,
                                    childNode == null ? parentNode.Precedence : childNode.Precedence);
                            }

                            return false;
                        }

                        return (childNode.Level != InclusionLevel.Exclude);
                }
            }

            public static bool IsIncludedByPrecedence(int propertyPrecedence, int? requestPrecedence)
            {
                // A property precedence of 0 is never included, whatever the request asks.
                if (propertyPrecedence == 0)
                {
                    // zero precedence means 'never include'
                    return false;
                }

                if (requestPrecedence == null)
                {
                    // if no requestPrecedence was specified the as we only get to this place
                    // if our property should be included then just include it
                    return true;
                }

                if (requestPrecedence == 0)
                {
                    // a requested precedence of zero includes nothing
                    return false;
                }

                // finally compare against the requested precedence
                return propertyPrecedence <= requestPrecedence.GetValueOrDefault();
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                FormatNode(sb, this);
                return sb.ToString();
            }

            /// <summary>
            /// Gives a compact dump of the tree for debugging. ? is Default, - is Exclude, ~ is
            /// StructureOnly, ^ is AtLeastStructure, + is Include and * is Full. Precedence is
            /// shown in brackets and children in parentheses.
            /// </summary>
            private static void FormatNode(StringBuilder sb, InclusionNode node)
            {
                switch (node.Level)
                {
                    case InclusionLevel.Default:
                        sb.Append('?');
                        break;

                    case InclusionLevel.Exclude:
                        sb.Append('-');
                        break;

                    case InclusionLevel.StructureOnly:
                        sb.Append('~');
                        break;

                    case InclusionLevel.AtLeastStructure:
                        sb.Append('^');
                        break;

                    case InclusionLevel.Include:
                        sb.Append('+');
                        break;

                    case InclusionLevel.Full:
                        sb.Append('*');
                        break;
                }

                if (node.Precedence != null)
                {
                    sb.AppendFormat("[{0}]", node.Precedence);
                }

                if (node._oChildren != null && node._oChildren.Count > 0)
                {
                    sb.Append('(');

                    bool firstChild = true;

                    foreach (KeyValuePair<string, InclusionNode> nextChild in node._oChildren)
                    {
                        if (!firstChild)
                        {
                            sb.Append(", ");
                        }
                        else
                        {
                            firstChild = false;
                        }

                        sb.Append(nextChild.Key);
                        sb.Append('=');

                        FormatNode(sb, nextChild.Value);
                    }

                    sb.Append(')');
                }
            }
        }

        /// <summary>
        /// The root node remembers the raw arguments so two trees built from the same query compare
        /// equal, without walking the nodes.
        /// </summary>
        protected class RootInclusionNode : InclusionNode
        {
            private string _include;
            private string _exclude;
            private int? _precedence;
            private string _select;

            public RootInclusionNode(string include, string exclude, int? precedence, string select)
            {
                _include = include;
                _exclude = exclude;
                _precedence = precedence;
                _select = select;
            }

            public override bool Equals(object obj)
            {
                RootInclusionNode that = obj as RootInclusionNode;
                if (that == null)
                {
                    return base.Equals(obj);
                }

                return 
                    that._include == _include &&
                    that._exclude == _exclude &&
                    that._precedence.GetValueOrDefault() == _precedence.GetValueOrDefault() &&
                    that._precedence.HasValue == _precedence.HasValue &&
                    that._select == _select;
            }

            public override int GetHashCode()
            {
                return (_include ?? string.Empty).GetHashCode() ^
                    (_exclude ?? string.Empty).GetHashCode() ^
                    _precedence.GetHashCode() ^
                    (_select ?? string.Empty).GetHashCode();
            }
        }

        #region Public Constants

        /// <summary>
        /// Constants for names of SData query values.
        /// </summary>
        public static class QueryArgNames
        {
            public const string OrderBy = "orderby";
            public const string Where = "where";
            public const string Thumbnail = "thumbnail";
            public const string Count = "count";
            public const string StartIndex = "startIndex";
            public const string Language = "language";
            public const string Format = "format";
            public const string Precedence = "precedence";
            public const string Include = "include";
            public const string Exclude = "exclude";
            public const string IncludeSchema = "includeSchema";
            public const string TrackingId = "trackingID";
            public const string Search = "search";
            public const string IncludeContent = "_includeContent";
            public const string ReturnDelta = "returnDelta";
            public const string Select = "select";
            public const string RunName = "runName";
            public const string RunStamp = "runStamp";
        }

        #endregion

        #region Regexes

        /// <summary>
        /// The pattern ignores whitespace written in the pattern itself, but it uses \s for spaces,
        /// so matching is the same.
        /// </summary>
        private static Regex OrderByRegEx = new Regex(OrderByPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        #endregion
    }
}
