using GaldaVel.SData.Expressions;
using System;
using System.Collections.Generic;

namespace GaldaVel.SData
{
    /// <summary>
    /// Contains extension methods for the <see cref="ISDataQuery"/> interface.
    /// </summary>
    public static class ISDataQueryExtensions
    {
        /// <summary>
        /// Gets the field names of the specified <see cref="ISDataQuery"/>.
        /// </summary>
        /// <param name="query">The <see cref="ISDataQuery"/>.</param>
        /// <returns>
        /// A list of field names.
        /// </returns>
        public static IList<String> GetFieldNames(this ISDataQuery query)
        {
            // A null query, or one without an expression, gives an empty list and never null.
            List<String> fieldNames = new List<String>();
            if (query != null)
            {
                IExpression expression = query.GetExpression();
                if (expression != null)
                {
                    fieldNames.AddRange(GetFieldNames(expression));
                }
            }

            return fieldNames;
        }

        /// <summary>
        /// Gets the field names of the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>
        /// A list of field names.
        /// </returns>
        public static IList<String> GetFieldNames(IExpression expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");
            List<String> fieldNames = new List<String>();

            // A field is a leaf, so its children are not visited. Names come in tree order and are
            // not deduplicated, so a field used twice is listed twice.
            if (expression is FieldExpression)
            {
                FieldExpression fieldExpression = expression as FieldExpression;
                fieldNames.Add(fieldExpression.FieldName);
            }
            else if (expression.Children != null)
            {
                fieldNames.AddRange(GetFieldNames(expression.Children));
            }
            return fieldNames;
        }

        /// <summary>
        /// Gets the field names of the specified collection of expressions.
        /// </summary>
        /// <param name="expressions">The expressions.</param>
        /// <returns>
        /// A list of field names.
        /// </returns>
        public static IList<String> GetFieldNames(IExpressions expressions)
        {
            if (expressions == null)
                throw new ArgumentNullException("expressions");
            List<String> fieldNames = new List<String>();

            // A null entry in the collection throws ArgumentNullException from the
            // single-expression overload.
            foreach (IExpression expression in expressions)
            {
                fieldNames.AddRange(GetFieldNames(expression));
            }

            return fieldNames;
        }
    }
}
