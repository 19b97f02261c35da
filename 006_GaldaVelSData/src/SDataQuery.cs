using System;
using System.Collections.Generic;
using GaldaVel.SData;
using GaldaVel.SData.Expressions;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData
{
    /// <summary>
    /// Default SData query implementation.
    /// </summary>
    public class SDataQuery : ISDataQuery
    {
        /// <summary>
        /// Root of the expression tree; ToString and GetExpression both read it, so a query built
        /// with a null expression fails only when ToString is called.
        /// </summary>
        private IExpression _expression;

        public SDataQuery(IExpression expression)
        {
            _expression = expression;
        }

        /// <summary>
        /// Parsing happens here, so a malformed filter string fails at construction rather than
        /// when the request is sent.
        /// </summary>
        public SDataQuery(string expression)
        {
            _expression = ExpressionLibrary.Parse(expression);
        }

        public IExpression GetExpression()
        {
            return _expression;
        }

        public override string ToString()
        {
            return _expression.ToString();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="fieldName">FieldName</param>
        /// <param name="value">Value</param>
        /// <returns>ISDataQuery</returns>
        public static ISDataQuery Eq<T>(string fieldName, T value)
        {
            // Validation throws before any expression is built: null gives ArgumentNullException,
            // "" gives ArgumentException.
            var field = ValidateFieldName(fieldName);
            var lit = new LiteralExpression(value);
            var eq = new EqualsExpression(field, lit);

            return (new SDataQuery(eq));
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="left">Left query.</param>
        /// <param name="right">Right query.</param>
        /// <returns>Composite query.</returns>
        /// <exception cref="ArgumentException">If <paramref name="left"/> or <paramref name="right"/> is empty.</exception>
        public static ISDataQuery Eq(ISDataQuery left, ISDataQuery right)
        {
            // These overloads throw ArgumentException for null operands, while And and Not throw
            // ArgumentNullException for the same case.
            if (left == null)
            {
                throw new ArgumentException("left");
            }

            if (right == null)
            {
                throw new ArgumentException("right");
            }

            var eq = new EqualsExpression(left.GetExpression(), right.GetExpression());

            return (new SDataQuery(eq));
        }

        /// <summary>
        /// Not Equals
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="fieldName">FieldName</param>
        /// <param name="value">Value</param>
        /// <returns>ISDataQuery</returns>
        public static ISDataQuery Neq<T>(string fieldName, T value)
        {
            var field = ValidateFieldName(fieldName);
            var lit = new LiteralExpression(value);
            var eq = new NotEqualExpression(field, lit);

            return (new SDataQuery(eq));
        }

        /// <summary>
        /// Not Equals
        /// </summary>
        /// <param name="left">Left query.</param>
        /// <param name="right">Right query.</param>
        /// <returns>Composite query.</returns>
        /// <exception cref="ArgumentException">If <paramref name="left"/> or <paramref name="right"/> is empty.</exception>
        public static ISDataQuery Neq(ISDataQuery left, ISDataQuery right)
        {
            if (left == null)
            {
                throw new ArgumentException("left");
            }

            if (right == null)
            {
                throw new ArgumentException("right");
            }

            var ne = new NotEqualExpression(left.GetExpression(), right.GetExpression());

            return (new SDataQuery(ne));
        }

        
        /// <summary>
        /// Greater than
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="fieldName">FieldName</param>
        /// <param name="value">Value</param>
        /// <returns>ISDataQuery</returns>
        public static ISDataQuery Gt<T>(string fieldName, T value)
        {
            var field = ValidateFieldName(fieldName);
            var lit = new LiteralExpression(value);
            var gt = new GreaterThanExpression(field, lit);

            return (new SDataQuery(gt));
        }

        /// <summary>
        /// Greater than
        /// </summary>
        /// <param name="left">Left query.</param>
        /// <param name="right">Right query.</param>
        /// <returns>Composite query.</returns>
        public static ISDataQuery Gt(ISDataQuery left, ISDataQuery right)
        {
            // No null checks here: a null operand fails with NullReferenceException on
            // GetExpression.
            var gt = new GreaterThanExpression(left.GetExpression(), right.GetExpression());

            return (new SDataQuery(gt));
        }

        /// <summary>
        /// Greater or equals
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="fieldName">fieldName</param>
        /// <param name="value">value</param>
        /// <returns>ISDataQuery</returns>
        public static ISDataQuery Ge<T>(string fieldName, T value)
        {
            var field = ValidateFieldName(fieldName);
            var lit = new LiteralExpression(value);
            var ge = new GreaterThanOrEqualExpression(field, lit);

            return (new SDataQuery(ge));
        }

        /// <summary>
        /// Greater or equals
        /// </summary>
        /// <param name="left">Left query.</param>
        /// <param name="right">Right query.</param>
        /// <returns>Composite query.</returns>
        public static ISDataQuery Ge(ISDataQuery left, ISDataQuery right)
        {
            var ge = new GreaterThanOrEqualExpression(left.GetExpression(), right.GetExpression());

            return (new SDataQuery(ge));
        }

        /// <summary>
        /// Less than
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="fieldName">fieldName</param>
        /// <param name="value">value</param>
        /// <returns>ISDataQuery</returns>
        public static ISDataQuery Lt<T>(string fieldName, T value)
        {
            var field = ValidateFieldName(fieldName);
            var lit = new LiteralExpression(value);
            var lt = new LessThanExpression(field, lit);

            return (new SDataQuery(lt));
        }

        /// <summary>
        /// Less than
        /// </summary>
        /// <param name="left">Left query.</param>
        /// <param name="right">Right query.</param>
        /// <returns>Composite query.</returns>
        public static ISDataQuery Lt(ISDataQuery left, ISDataQuery right)
        {
            var lt = new LessThanExpression(left.GetExpression(), right.GetExpression());

            return (new SDataQuery(lt));
        }

        /// <summary>
        /// Less or equals
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="fieldName">fieldName</param>
        /// <param name="value">value</param>
        /// <returns>ISDataQuery</returns>
        public static ISDataQuery Le<T>(string fieldName, T value)
        {
            // The FieldExpression returned by validation is discarded and an equivalent one is
            // built on the next line.
            ValidateFieldName(fieldName);

            var field = new FieldExpression(fieldName);
            var lit = new LiteralExpression(value);
            var le = new LessThanOrEqualExpression(field, lit);

            return (new SDataQuery(le));
        }

        /// <summary>
        /// Less or equals
        /// </summary>
        /// <param name="left">Left query.</param>
        /// <param name="right">Right query.</param>
        /// <returns>Composite query.</returns>
        public static ISDataQuery Le(ISDataQuery left, ISDataQuery right)
        {
            var le = new LessThanOrEqualExpression(left.GetExpression(), right.GetExpression());

            return (new SDataQuery(le));
        }

        /// <summary>
        /// In
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="fieldName">FieldName</param>
        /// <param name="listValues">the list of values</param>
        /// <returns>ISDataQuery</returns>
        public static ISDataQuery In<T>(string fieldName, params T[] listValues)
        {
            // An empty value list is accepted and gives an InExpression with zero literals; a null
            // array fails in the foreach.
            var field = ValidateFieldName(fieldName);
            var exps = new List<IExpression>();
            // Each value gets its own LiteralExpression, keeping the order the caller passed.
            foreach (var element in listValues)
            {
                exps.Add(new LiteralExpression(element));
            }

            var inExp = new InExpression(field, exps.ToArray());

            return (new SDataQuery(inExp));
        }

        /// <summary>
        /// And
        /// </summary>
        /// <param name="left">Left query.</param>
        /// <param name="right">Right query.</param>
        /// <returns>Composite query.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="left"/> or <paramref name="right"/> is empty.</exception>
        public static ISDataQuery And(ISDataQuery left, ISDataQuery right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            if (right == null)
            {
                throw new ArgumentNullException("right");
            }
            
            var and = new AndExpression(left.GetExpression(), right.GetExpression());

            return (new SDataQuery(and));
        }

        /// <summary>
        /// Composes an "and-query" from a list of queries.
        /// </summary>
        /// <param name="operands">The operands.</param>
        /// <returns>Composite query.</returns>
        /// <exception cref="ArgumentException">If <paramref name="operands"/> is empty.</exception>
        public static ISDataQuery And(params ISDataQuery[] operands)
        {
            // Null and empty are rejected, but a null element inside the array is not checked and
            // fails on GetExpression.
            if (operands == null || operands.Length == 0)
            {
                throw new ArgumentException("operands");
            }

            // Folds left, so And(a, b, c) becomes And(And(a, b), c). A single operand is returned
            // unwrapped, with no AndExpression around it.
            IExpression lhs = operands[0].GetExpression();
            for (int i = 1; i < operands.Length; i++)
            {
                IExpression rhs = operands[i].GetExpression();
                lhs = new AndExpression(lhs, rhs);
            }
            
            return new SDataQuery(lhs);
        }
        
        /// <summary>
        /// Or
        /// </summary>
        /// <param name="left">Left query.</param>
        /// <param name="right">Right query.</param>
        /// <returns>Composite query.</returns>
        /// <exception cref="ArgumentException">If <paramref name="left"/> or <paramref name="right"/> is empty.</exception>
        public static ISDataQuery Or(ISDataQuery left, ISDataQuery right)
        {
            if (left == null)
            {
                throw new ArgumentException("left");
            }

            if (right == null)
            {
                throw new ArgumentException("right");
            }

            var or = new OrExpression(left.GetExpression(), right.GetExpression());

            return (new SDataQuery(or));
        }


        /// <summary>
        /// Composes an "or-query" from a list of queries.
        /// </summary>
        /// <param name="operands">The operands.</param>
        /// <returns>Composite query.</returns>
        /// <exception cref="ArgumentException">If <paramref name="operands"/> is empty.</exception>
        public static ISDataQuery Or(params ISDataQuery[] operands)
        {
            if (operands == null || operands.Length == 0)
            {
                throw new ArgumentException("operands");
            }

            // Folds left like And, so Or(a, b, c) becomes Or(Or(a, b), c), and one operand yields
            // that operand's expression unchanged.
            IExpression lhs = operands[0].GetExpression();
            for (int i = 1; i < operands.Length; i++)
            {
                IExpression rhs = operands[i].GetExpression();
                lhs = new OrExpression(lhs, rhs);
            }

            return new SDataQuery(lhs);
        }

        /// <summary>
        /// Creates a "not-query".
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>The not-query.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="query"/> is null.</exception>
        public static ISDataQuery Not(ISDataQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            return new SDataQuery(new NotExpression(query.GetExpression()));
        }

        /// <summary>
        /// Field
        /// </summary>
        /// <param name="fieldName">Name of the feild</param>
        /// <returns>ISDataQuery</returns>
        public static ISDataQuery Field(string fieldName)
        {
            // Field alone yields a query whose expression is just the field, so it can be used as
            // an operand of the query-to-query comparison overloads.
            var field = ValidateFieldName(fieldName);
            return (new SDataQuery(field));
        }

        /// <summary>
        /// Shared guard for every field-name overload: the only rules are non-null and non-empty,
        /// and whitespace passes.
        /// </summary>
        private static IFieldExpression ValidateFieldName(string fieldName)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }

            if (fieldName.Length == 0)
            {
                throw new ArgumentException(Resources.ErrorEmptyFieldNameNotAllowed);
            }

            return new FieldExpression(fieldName);
        }
    }
}
