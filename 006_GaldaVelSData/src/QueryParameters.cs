using System;
using System.Diagnostics.CodeAnalysis;

namespace GaldaVel.SData
{
    /// <summary>
    /// Class representing query parameters.
    /// </summary>
    public class QueryParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParameters" /> class.
        /// </summary>
        public QueryParameters()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParameters" /> class.
        /// </summary>
        /// <param name="query">The query.</param>
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The handling of an empty query will query the entire data set" )]
        public QueryParameters( ISDataQuery query )
            : this( query, null )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParameters" /> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="orderBy">The order by clause.</param>
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The handling of an empty query will query the entire data set" )]
        public QueryParameters( ISDataQuery query, SDataUriQuery.PropertySort[] orderBy )
            : this( query, orderBy, null )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParameters" /> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="orderBy">The order by clause.</param>
        /// <param name="select">The select clause.</param>
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The handling of an empty query will query the entire data set" )]
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "The handling of an empty query will query the entire data set" )]
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "The handling of an empty query will query the entire data set" )]
        public QueryParameters( ISDataQuery query, SDataUriQuery.PropertySort[] orderBy, string[] select )
        {
            // The arrays are stored by reference, so later changes to the caller's arrays show
            // through. Any argument may be null, and Apply then skips the filter or the sort.
            Query = query;
            OrderBy = orderBy;
            // Select and InclusionTree are only stored and printed here, and Apply does not use
            // them.
            Select = select;
        }

        /// <summary>
        /// Gets or sets the start index.
        /// </summary>
        /// <value>
        /// The start index.
        /// </value>
        public Int64? StartIndex { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public Int64? Count { get; set; }

        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        /// <value>
        /// The query.
        /// </value>
        public ISDataQuery Query { get; set; }

        /// <summary>
        /// Gets or sets he order by.
        /// </summary>
        /// <value>
        /// The order by.
        /// </value>
        public SDataUriQuery.PropertySort[] OrderBy { get; set; }

        /// <summary>
        /// Gets or sets the select.
        /// </summary>
        /// <value>
        /// The select.
        /// </value>
        public String[] Select { get; set; }

        /// <summary>
        /// Gets or sets the inclusion tree.
        /// </summary>
        /// <value>
        /// The include.
        /// </value>
        public SDataUriQuery.InclusionNode InclusionTree { get; set; }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        ///<filterpriority>2</filterpriority>
        [SuppressMessage( "Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "orderByString + \",\"", Justification = "+ is concatenation not addition" )]
        [SuppressMessage( "Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "selectString + \",\"", Justification = "+ is concatenation not addition" )]
        public override String ToString()
        {
            // A null OrderBy or Select prints as empty brackets, while null scalar values print
            // Properties.Resources.Empty. Example: "StartIndex=[10], Count=[20], Query=[...],
            // OrderBy=[...], Select=[Name,Code], Include=[...]".
            String orderByString = String.Empty;
            String selectString = String.Empty;

            if (OrderBy != null)
            {
                foreach (SDataUriQuery.PropertySort property in OrderBy)
                {
                    // A comma goes before every item but the first, so ["a","b","c"] gives
                    // "a,b,c". An empty first item adds no text, so the item after it gets no
                    // comma.
                    if (orderByString.Length > 0)
                    {
                        orderByString += ",";
                    }

                    orderByString += property.ToString();
                }
            }

            if (Select != null)
            {
                foreach (String property in Select)
                {
                    if (selectString.Length > 0)
                    {
                        selectString += ",";
                    }

                    // A null entry in Select throws NullReferenceException here.
                    selectString += property.ToString();
                }
            }

            return String.Format( "StartIndex=[{0}], Count=[{1}], Query=[{2}], OrderBy=[{3}], Select=[{4}], Include=[{5}]",
                (StartIndex.HasValue ? StartIndex.Value.ToString() : Properties.Resources.Empty),
                (Count.HasValue ? Count.Value.ToString() : Properties.Resources.Empty),
                (Query != null ? Query.ToString() : Properties.Resources.Empty),
                orderByString,
                selectString,
                (InclusionTree != null ? InclusionTree.ToString() : Properties.Resources.Empty) );
        }
    }
}
