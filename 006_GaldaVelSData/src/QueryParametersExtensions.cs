using GaldaVel.Reflection;
using GaldaVel.SData.Linq;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace GaldaVel.SData
{
    /// <summary>
    /// Extension class for the <see cref="QueryParameters"/> type.
    /// </summary>
    public static class QueryParametersExtensions
    {
        /// <summary>
        /// Applies the query parameters to an <see cref="IQueryable"/>.
        /// </summary>
        /// <typeparam name="T">The <see cref="IQueryable"/> type.</typeparam>
        /// <param name="queryable">The <see cref="IQueryable"/>.</param>
        /// <param name="query">The <see cref="QueryParameters"/>.</param>
        /// <returns></returns>
        public static IQueryable<T> Where<T>( this IQueryable<T> queryable, QueryParameters query )
        {
            // This is Apply with the arguments swapped, so parameters chain onto a queryable as
            // source.Where(parameters).
            return Apply( query, queryable );
        }

        /// <summary>
        /// Applies the query parameters to an <see cref="IQueryable"/>.
        /// </summary>
        /// <typeparam name="T">The <see cref="IQueryable"/> type.</typeparam>
        /// <param name="query">The <see cref="QueryParameters"/>.</param>
        /// <param name="queryable">The <see cref="IQueryable"/>.</param>
        /// <returns></returns>
        public static IQueryable<T> Apply<T>( this QueryParameters query, IQueryable<T> queryable )
        {
            // The steps run filter, then sort, then paging, so Skip and Take count only matching
            // rows in sorted order. A null query throws NullReferenceException here.
            if ( query.Query != null )
            {
                var converter = new LinqExpressionConverter();
                // The predicate refers to converter.ParamExpression, so the lambda must be built
                // over that same parameter object.
                Expression wherePredicate = converter.Convert( query.Query.GetExpression(), typeof(T) );

                // Composing Queryable.Where through the provider keeps the filter in the
                // expression tree for the provider to translate.
                MethodCallExpression whereCallExpression = Expression.Call(
                    typeof( Queryable ),
                    "Where",
                    new Type[] { queryable.ElementType },
                    queryable.Expression,
                    Expression.Lambda( wherePredicate, converter.ParamExpression ) );

                queryable = queryable.Provider.CreateQuery<T>( whereCallExpression );
            }

            if ( query.OrderBy != null )
            {
                queryable = ApplySort( query, queryable );
            }

            queryable = ApplyPaging( query, queryable );

            return queryable;
        }

        /// <summary>
        /// Applies the paging parameters of a QueryParameters object to an <see cref="IQueryable"/>.
        /// </summary>
        /// <typeparam name="T">The <see cref="IQueryable"/> type.</typeparam>
        /// <param name="query">The <see cref="QueryParameters"/>.</param>
        /// <param name="queryable">The <see cref="IQueryable"/>.</param>
        /// <returns></returns>
        public static IQueryable<T> ApplyPaging<T>( this QueryParameters query, IQueryable<T> queryable )
        {
            #region Paging

            // A missing StartIndex means 0, and Skip is always added. The value is a zero-based
            // offset, so 10 skips the first ten items. The cast to int is unchecked, so 2147483648
            // becomes -2147483648.
            int startIndex = (int)(query.StartIndex ?? 0);

            MethodCallExpression skipCallExpression = Expression.Call(
                typeof( Queryable ),
                "Skip",
                new Type[] { queryable.ElementType },
                queryable.Expression,
                Expression.Constant( startIndex ) );

            queryable = queryable.Provider.CreateQuery<T>( skipCallExpression );

            // A null or 0 Count adds no Take and returns every remaining item rather than an empty
            // page.
            if ( query.Count != null && query.Count != 0 )
            {
                MethodCallExpression takeCallExpression = Expression.Call(
                    typeof( Queryable ),
                    "Take",
                    new Type[] { queryable.ElementType },
                    queryable.Expression,
                    Expression.Constant( (int)query.Count.Value ) );
                queryable = queryable.Provider.CreateQuery<T>( takeCallExpression );
            }

            #endregion

            return queryable;
        }

        /// <summary>
        /// Applies the sort parameters of a QueryParameters object to an <see cref="IQueryable"/>.
        /// </summary>
        /// <typeparam name="T">The <see cref="IQueryable"/> type.</typeparam>
        /// <param name="query">The <see cref="QueryParameters"/>.</param>
        /// <param name="queryable">The <see cref="IQueryable"/>.</param>
        /// <returns></returns>
        public static IQueryable<T> ApplySort<T>( this QueryParameters query, IQueryable<T> queryable )
        {
            #region Sorting

            // An empty OrderBy array leaves the source unchanged.
            if ( query.OrderBy != null && query.OrderBy.Length > 0 )
            {
                // Need to reverse property list so that the outer query is sorted last, resulting in a stable sort order.
                SDataUriQuery.PropertySort[] sortedProperties = query.OrderBy.Reverse().ToArray();

                // Example: [Name, Date desc] applies OrderByDescending(Date) and then
                // OrderBy(Name), which makes Name the primary key. Ties keep the Date order only
                // if the provider's OrderBy preserves the prior order, as Enumerable.OrderBy does.
                foreach ( SDataUriQuery.PropertySort sortProperty in sortedProperties )
                {
                    ParameterExpression parameterExpression = Expression.Parameter( typeof( T ), "e" );

                    Expression propertyExpression = GetMemberExpression( sortProperty.Property, parameterExpression );

                    // The second type argument is the key's own type, so a value-type key such as
                    // int binds OrderBy<T,int>.
                    var arguments = new Type[] { queryable.ElementType, propertyExpression.Type };

                    LambdaExpression lambdaExpression = Expression.Lambda(
                        propertyExpression,
                        parameterExpression );

                    MethodCallExpression orderExpression = Expression.Call(
                        typeof( Queryable ),
                        ( sortProperty.Descending ? "OrderByDescending" : "OrderBy" ),
                        arguments,
                        queryable.Expression,
                        lambdaExpression );

                    queryable = queryable.Provider.CreateQuery<T>( orderExpression );
                }
            }

            #endregion

            return queryable;
        }

        /// <summary>
        /// Gets the member expression of an expression.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="currentExpression">The current expression.</param>
        /// <returns>
        /// An <see cref="Expression"/> of the resulting member.
        /// </returns>
        private static Expression GetMemberExpression( String propertyName, Expression currentExpression )
        {
            // Walks a dotted path such as "Customer.Address.City" one member at a time, starting
            // from the current expression.
            if ( String.IsNullOrEmpty( propertyName ) )
            {
                throw new ArgumentException( "propertyName is null or empty" );
            }

            if ( currentExpression == null )
            {
                throw new ArgumentNullException( "currentExpression" );
            }

            string[] splitPropertyName = propertyName.Split( new string[] { "." }, StringSplitOptions.RemoveEmptyEntries );

            // "." and ".." leave no parts, and "a." leaves one part, so all of them throw
            // FormatException. "a..b" is accepted as two parts.
            if ( splitPropertyName.Count() == 0 || ( propertyName.Contains( "." ) && splitPropertyName.Count() < 2 ) )
            {
                throw new FormatException( "OrderBy" );
            }

            foreach ( string prop in splitPropertyName )
            {
                Type lastType = currentExpression.Type;

                // This lookup only checks that the member exists and reads its attributes. The
                // expression itself is built further down.
                MemberInfo memberInfo = ReflectionHelpers.GetMemberWorker( lastType, prop, null );

                if ( memberInfo == null )
                {
                    throw new MissingFieldException( prop );
                }

                // Test whether there is a pathing attribute on this member
                PropertyImplementationAttribute[] attributes = (PropertyImplementationAttribute[])memberInfo.GetCustomAttributes( typeof( PropertyImplementationAttribute ), false );

                if ( attributes != null && attributes.Length > 0 )
                {
                    // If a path has been specified, recursively call this function using the specified path instead of the property name
                    string path = attributes[0].ImplementationPath;
                    // The implementation path is resolved against the current expression, not the
                    // root, and may itself be dotted.
                    currentExpression = GetMemberExpression( path, currentExpression );
                }
                else
                {
                    currentExpression = PropertySupportingInterface( currentExpression, prop );

                    if ( currentExpression == null )
                    {
                        throw new MissingFieldException( prop );
                    }
                }
            }

            return currentExpression;
        }

        /// <summary>
        /// Expression.PropertyOrField does not find properties that an interface inherits from its
        /// base interfaces, so interfaces are searched here by hand. Only public instance
        /// properties count, and the first base interface in GetInterfaces order that has the name
        /// wins.
        /// </summary>
        private static MemberExpression PropertySupportingInterface( Expression exp, String propertyName )
        {

            Type typ = exp.Type;

            if ( typ.IsInterface )
            {
                PropertyInfo propinfo = typ.GetProperty( propertyName, BindingFlags.Public | BindingFlags.Instance );

                if ( propinfo == null )
                {
                    // if not found in base interface, seach all base implemented interfaces
                    foreach ( Type typmember in typ.GetInterfaces() )
                    {
                        propinfo = typmember.GetProperty( propertyName, BindingFlags.Public | BindingFlags.Instance );

                        if ( propinfo != null )
                        {
                            break;
                        }
                    }

                }

                // Null tells the caller the member is missing. For non-interface types,
                // PropertyOrField throws ArgumentException instead of returning null.
                if ( propinfo == null )
                {
                    return null;
                }

                return Expression.Property( exp, propinfo );

            }

            return Expression.PropertyOrField( exp, propertyName );
        }
    }
}
