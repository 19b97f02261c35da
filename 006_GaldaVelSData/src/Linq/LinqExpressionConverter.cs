namespace GaldaVel.SData.Linq 
{
    #region Usings
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Reflection.Emit;

    using GaldaVel.Reflection;
    using GaldaVel.SData.Expressions;
    using Expression = System.Linq.Expressions.Expression;

    #endregion

    /// <summary>
    /// Converts IExpression expressions to LINQ expressions.
    /// </summary>
    public class LinqExpressionConverter : ReflectionHelpers
    {
        private delegate Expression ConvertExpressionDelegate(LinqExpressionConverter instance, IExpression expression);

        /// <summary>
        /// The SQL-style wildcard accepted only at the ends of a like pattern; see
        /// ConvertLikeExpression.
        /// </summary>
        private const string Wildcard = "%";
        /// <summary>
        /// Length of a Guid in 8-4-4-4-12 hyphenated form without braces, for example 32 hex digits
        /// plus 4 hyphens.
        /// </summary>
        private const int FormattedGuidLength = 36;

        private static ConcurrentDictionary<Type, ConvertExpressionDelegate> _oTypeToDelegate;
        /// <summary>
        /// The numeric types in the order in which C# widens them; see EnsureNumericCompatible.
        /// </summary>
        private static readonly Type[] _oNumericTypes = { typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal) };

        private Type _oTargetType;
        private ParameterExpression _oParamExpression;

        /// <summary>
        /// Initializes the <see cref="LinqExpressionConverter"/> class.
        /// </summary>
        static LinqExpressionConverter()
        {
            _oTypeToDelegate = new ConcurrentDictionary<Type, ConvertExpressionDelegate>();

            // Any public instance method with one IExpression-typed parameter that returns
            // Expression is registered by that parameter type. Adding such a method adds a
            // conversion, and two methods with the same parameter type mean the later one wins.
            foreach( MethodInfo method in typeof(LinqExpressionConverter).GetMethods( BindingFlags.Public | BindingFlags.Instance ))
            {
                // if the return type of the method is an Expression and parameterType is an IExpression then they can be mapped
                if( method.ReturnType == typeof(Expression))
                {
                    ParameterInfo[] parameterInfos = method.GetParameters();
                    // Convert(IExpression) itself is left out: under that key every node without
                    // a handler of its own would find it again and recurse without end.
                    if( parameterInfos.Length == 1 && typeof(IExpression).IsAssignableFrom(parameterInfos[0].ParameterType) && parameterInfos[0].ParameterType != typeof(IExpression))
                    {
                        _oTypeToDelegate[parameterInfos[0].ParameterType] = ConstructDelegate( method, parameterInfos[0].ParameterType );
                    }
                }
            }
        }

        /// <summary>
        /// Constructs a delegate to call an instance method that takes a specific type of IExpression.
        /// </summary>
        /// <param name="method">The method to call.</param>
        /// <param name="parameterType">The type of expression that method takes as a parameter.</param>
        /// <returns>The delegate.</returns>
        private static ConvertExpressionDelegate ConstructDelegate( MethodInfo method, Type parameterType )
        {
            // create the following function: Expression (LinqExpressionConverter converter, IExpression arg) { return converter.Convert(arg) } ;
            Type oReturnType = typeof(Expression);
            Type[] oParamTypes = { typeof(LinqExpressionConverter), typeof(IExpression) };
            // A DynamicMethod lets every handler be called through one delegate signature without
            // paying for reflection Invoke on each call.
            DynamicMethod method2 = new DynamicMethod(method.DeclaringType.FullName + parameterType.Name, oReturnType, oParamTypes );

            ILGenerator generator = method2.GetILGenerator();

            generator.Emit( OpCodes.Ldarg_0 );
            // The casts make the IL verifiable; if the argument has the wrong runtime type,
            // InvalidCastException is thrown.
            generator.Emit( OpCodes.Castclass, typeof(LinqExpressionConverter) );
            generator.Emit( OpCodes.Ldarg_1 );
            generator.Emit( OpCodes.Castclass, parameterType );
            // Call rather than Callvirt: the handlers are non-virtual, so a subclass cannot
            // override them through this table.
            generator.Emit( OpCodes.Call, method );
            generator.Emit( OpCodes.Ret );

            return (ConvertExpressionDelegate)method2.CreateDelegate(typeof(ConvertExpressionDelegate));
        }

        /// <summary>
        /// Converts the specified SData expression to a linq expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <returns>The linq expression.</returns>
        public Expression Convert( IExpression expression, Type targetType ) 
        {
            // takes a targetType
            this._oTargetType = targetType;
            return Convert( expression );
        }

        /// <summary>
        /// Gets the ParamExpression representing the parameter of the expression.
        /// </summary>
        /// <value>The param expression.</value>
        public ParameterExpression ParamExpression 
        {
            get { return _oParamExpression; }
        }

        /// <summary>
        /// Converts the specified SData expression to a linq expression
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The linq expression.</returns>
        public Expression Convert( IExpression expression ) 
        {
            ConvertExpressionDelegate oDelegate;

            // see if we know how to convert this type of expression
            if( _oTypeToDelegate.TryGetValue( expression.GetType(), out oDelegate ))
            {
                return oDelegate( this, expression );
            }

            // search all interfaces up the type hierarchy
            Type oHierarchy;
            // Exact type first, then each base class in turn; at each level its registered type
            // comes before its interfaces. The result is cached under the concrete type, so later
            // calls resolve in one lookup.
            for( oHierarchy = expression.GetType(); oHierarchy != null; oHierarchy = oHierarchy.BaseType )
            {
                if( _oTypeToDelegate.TryGetValue( oHierarchy, out oDelegate ))
                {
                    // The static cache is a concurrent dictionary, so conversions running on
                    // several threads at once may each add the same entry safely.
                    _oTypeToDelegate[expression.GetType()] = oDelegate;
                    return oDelegate( this, expression );
                }

                Type[] rInterfaces = oHierarchy.GetInterfaces();

                // iterate in backwards order
                Array.Reverse( rInterfaces );

                foreach( Type childInterface in rInterfaces )
                {
                    if( _oTypeToDelegate.TryGetValue( childInterface, out oDelegate ))
                    {
                        // once we find it in the Dictionary we'll add it with the expression type
                        // so it's faster the 2nd time
                        _oTypeToDelegate[expression.GetType()] = oDelegate;
                        return oDelegate( this, expression );
                    }
                }
            }

            // Raised when no registered handler fits this expression's type.
            throw new ArgumentException();
        }

        /// <summary>
        /// Converts the and expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertAndExpression( IAndExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );
            // Expression.And is the bitwise/non-short-circuit form; for bool operands it means a
            // logical AND with both sides evaluated. The same holds for Or below.
            return System.Linq.Expressions.Expression.And( a, b );
        }

        /// <summary>
        /// Converts the divide expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertDivideExpression( IDivideExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );
            return System.Linq.Expressions.Expression.Divide( a, b );
        }

        /// <summary>
        /// Converts the equality expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertEqualityExpression( IEqualityExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );

            EnsureCompatible( ref a, ref b );
            return System.Linq.Expressions.Expression.Equal( a, b );
        }

        /// <summary>
        /// Ensures the two sides of the comparison are compatible.
        /// </summary>
        /// <param name="lhs">The LHS.</param>
        /// <param name="rhs">The RHS.</param>
        /// <returns>True if modifications were done to make them compatible.</returns>
        public static bool EnsureCompatible( ref Expression lhs, ref Expression rhs )
        {
            // Only one adjustment is applied: the first helper that succeeds ends the chain, so a
            // nullable enum is parsed by EnsureNullableCompatible and never reaches EnsureEnumCompatible.
            if( EnsureNumericCompatible( ref lhs, ref rhs ))
            {
                return true;
            }

            if( EnsureNullableCompatible( ref lhs, ref rhs )) 
            {
                return true;
            }

            if( EnsureEnumCompatible( ref lhs, ref rhs )) 
            {
                return true;
            }

            if( EnsureGuidCompatible( ref lhs, ref rhs ))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Brings a numeric property and a numeric constant of another type to one type, as C# promotes
        /// them: the wider of the two and at least int, decimal before all; the property keeps its nullable form.
        /// </summary>
        /// <param name="lhs">The LHS.</param>
        /// <param name="rhs">The RHS.</param>
        /// <returns>True if either side was converted.</returns>
        public static bool EnsureNumericCompatible( ref Expression lhs, ref Expression rhs )
        {
            MemberExpression oLhsMember = lhs as MemberExpression;
            ConstantExpression oRhsMember = rhs as ConstantExpression;
            if( oLhsMember == null || oRhsMember == null || oRhsMember.Value == null )
            {
                return false;
            }

            Type oMemberType = Nullable.GetUnderlyingType( lhs.Type ) ?? lhs.Type;
            int iMember = Array.IndexOf( _oNumericTypes, oMemberType );
            int iValue = Array.IndexOf( _oNumericTypes, oRhsMember.Value.GetType() );
            if( iMember < 0 || iValue < 0 || iMember == iValue )
            {
                return false;
            }

            Type oCommonType = _oNumericTypes[Math.Max( Math.Max( iMember, iValue ), Array.IndexOf( _oNumericTypes, typeof(int) ))];
            if( oCommonType != oMemberType )
            {
                lhs = Expression.Convert( lhs, lhs.Type == oMemberType ? oCommonType : typeof(Nullable<>).MakeGenericType( oCommonType ));
            }

            rhs = Expression.Constant( System.Convert.ChangeType( oRhsMember.Value, oCommonType, CultureInfo.InvariantCulture ), lhs.Type );
            return true;
        }

        /// <summary>
        /// Ensures that enums are compared correctly.
        /// </summary>
        /// <param name="lhs">The LHS.</param>
        /// <param name="rhs">The RHS.</param>
        /// <returns></returns>
        public static bool EnsureEnumCompatible( ref Expression lhs, ref Expression rhs )
        {
            MemberExpression oLhsProperty = lhs as MemberExpression;
            ConstantExpression oRhsProperty = rhs as ConstantExpression;

            if( oLhsProperty == null || oRhsProperty == null )
            {
                return false;
            }

            // the rhs must be a constant and typically is a string containing the enum or
            // an int
            if( oRhsProperty.Value == null || 
                ( oRhsProperty.Value.GetType() != typeof(string) && 
                  oRhsProperty.Value.GetType() != typeof(int) ))
            {
                return false;
            }

            PropertyInfo oInfo = oLhsProperty.Member as PropertyInfo;
            if( oInfo == null )
            {
                return false;
            }

            if( oInfo.PropertyType.IsEnum == false )
            {
                return false;
            }

            // A case-insensitive parse of a name or number; for example "active" or 2 both map to
            // members of the property enum. An unknown name throws ArgumentException.
            rhs = Expression.Constant( Enum.Parse( oInfo.PropertyType, oRhsProperty.Value.ToString(), true ));
            return true;
        }

        /// <summary>
        /// Adds the code to convert nullable properties to appropriate typed ConstantExpressions.
        /// </summary>
        /// <param name="rhs"></param>
        /// <param name="lhs"></param>
        /// <returns></returns>
        public static bool EnsureNullableCompatible( ref Expression lhs, ref Expression rhs ) 
        {
            MemberExpression oLhsProperty = lhs as MemberExpression;
            ConstantExpression oRhsProperty = rhs as ConstantExpression;

            if( oLhsProperty == null || oRhsProperty == null ) 
            {
                return false;
            }

            if( oRhsProperty.Value == null ) 
            {
                return false;
            }

            PropertyInfo oInfo = oLhsProperty.Member as PropertyInfo;
            if( oInfo == null ) 
            {
                return false;
            }

            if( oInfo.PropertyType.IsGenericType == false ||
                oInfo.PropertyType.GetGenericTypeDefinition() != typeof(Nullable<>) ) 
            {
                return false;
            }
          
            // add a constant expression for the rhs that is the same type as the lhs; an enum takes
            // a name or number, other values are converted to the property's underlying type
            Type oUnderlyingType = Nullable.GetUnderlyingType( oInfo.PropertyType );

            object oTarget = oUnderlyingType.IsEnum ? Enum.Parse( oUnderlyingType, oRhsProperty.Value.ToString(), true ) : System.Convert.ChangeType( oRhsProperty.Value, oUnderlyingType, CultureInfo.InvariantCulture );
            rhs = System.Linq.Expressions.Expression.Constant( oTarget, oInfo.PropertyType );
            return true;
        }

        /// <summary>
        /// Ensure that Guids supplied in the comparison are converted to strings.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        public static bool EnsureGuidCompatible( ref Expression lhs, ref Expression rhs )
        {
            MemberExpression oLhsMember = lhs as MemberExpression;
            ConstantExpression oRhsMember = rhs as ConstantExpression;
            if( oLhsMember == null || oRhsMember == null )
            {
                return false;
            }

            if( oRhsMember.Value == null || oRhsMember.Value.GetType() != typeof(Guid) )
            {
                return false;
            }

            PropertyInfo oInfo = oLhsMember.Member as PropertyInfo;
            if( oInfo == null )
            {
                return false;
            }

            // if the lhs is not a string then we need to call ToString on the property
            if( lhs.Type != typeof(string))
            {
                // The Guid property is compared as its string form, and the constant below is also
                // a string, so only equality-style comparisons mean anything.
                lhs = Expression.Call(oLhsMember, oInfo.PropertyType.GetMethod("ToString", Type.EmptyTypes));
            }

            rhs = Expression.Constant( oRhsMember.Value.ToString());

            return true;
        }

        /// <summary>
        /// Ensure that DateTimes supplied in the comparison are converted to dates when the lhs is a date only field.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        public static bool EnsureDateTimeCompatible( ref Expression lhs, ref Expression rhs )
        {
            MemberExpression oLhsMember = lhs as MemberExpression;
            ConstantExpression oRhsMember = rhs as ConstantExpression;
            if( oLhsMember == null || oRhsMember == null )
            {
                return false;
            }

            if( oRhsMember.Value == null || oRhsMember.Value.GetType() != typeof(DateTime) )
            {
                return false;
            }

            PropertyInfo oInfo = oLhsMember.Member as PropertyInfo;
            if( oInfo == null )
            {
                return false;
            }

            if( oInfo.PropertyType != typeof(Guid) )
            {
                return false;
            }

            // This helper is not part of EnsureCompatible.
            lhs = Expression.Call(oLhsMember, oInfo.PropertyType.GetMethod("Date", Type.EmptyTypes));

            return true;
        }

        /// <summary>
        /// Converts the field expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertFieldExpression( IFieldExpression expression ) 
        {
            if( _oParamExpression == null ) 
            {
                // Created lazily on the first field reference and shared by every field in the
                // tree, so the whole expression uses one lambda parameter.
                _oParamExpression = System.Linq.Expressions.Expression.Parameter( _oTargetType, _oTargetType.Name );
            }

            Expression oFieldExpression = null;

            // at some point the path through the fields may include a virtual field.  this means that
            // a sub expression is used, which we'll call the new target.
            var oNewTarget = _oTargetType;
            var oSource = _oParamExpression as Expression;
            var oTarget = oNewTarget;

            IList<string> rFieldNames = GetConcretePath( expression.FieldName, ref oTarget, oSource.Type );

            foreach( string strFieldName in rFieldNames ) 
            {
                if( oFieldExpression != null )
                {
                    // Each step's type comes from the member resolved before it, for example
                    // Customer.Address.City resolves City on Address's type.
                    var oMemberExpression = oFieldExpression as MemberExpression;

                    if( oMemberExpression.Member is PropertyInfo )
                    {
                        oNewTarget = (oMemberExpression.Member as PropertyInfo).PropertyType;
                    }
                    else
                    {
                        oNewTarget = ((FieldInfo)oMemberExpression.Member).FieldType;
                    }
                }
        
                oFieldExpression = ConvertFieldExpressionWorker( oNewTarget, strFieldName, oSource );
                oSource = oFieldExpression;
            }

            return oFieldExpression;
        }

        private IList<string> GetConcretePath( string fieldName, ref Type targetType, Type linqParameterType )
        {
            string[] fieldNames = fieldName.Split('.');
            var concreteFieldPath = new List<string>();

            foreach( var name in fieldNames )
            {
                // A member marked with PropertyImplementationAttribute is replaced by the concrete
                // path it names, expanded recursively, so a virtual field can stand for several
                // real segments. targetType moves along by reference as segments are added.
                var member = ReflectionHelpers.GetMemberWorker( targetType, name, linqParameterType );
                object[] attributes = member.GetCustomAttributes( typeof(PropertyImplementationAttribute), false );
                if( attributes != null && attributes.Length > 0 )
                {
                    var attribute = (PropertyImplementationAttribute)attributes[0];
                    var implementationPath = attribute.ImplementationPath;
                    concreteFieldPath.AddRange( GetConcretePath( implementationPath, ref targetType, linqParameterType));
                }
                else
                {
                    concreteFieldPath.Add( name );
                    // targetType moves forward only on concrete segments; the recursive call has
                    // already moved it for expanded ones.
                    targetType = GetMemberType( member );
                }
            }

            return concreteFieldPath;
        }

        private Type GetMemberType( MemberInfo member )
        {
            FieldInfo field = member as FieldInfo;
            if( field != null )
            {
                return field.FieldType;
            }

            return ((PropertyInfo)member).PropertyType;
        }

        private Expression ConvertFieldExpressionWorker( Type targetType, string fieldName, Expression parameterExpression ) 
        {
            // find out if this field expression refers to a field or a property
            var member = ReflectionHelpers.GetMemberWorker( targetType, fieldName, parameterExpression.Type );
            var fi = member as FieldInfo;

            if( fi != null ) 
            {
                return System.Linq.Expressions.Expression.Field( parameterExpression, fi );
            }

            var pi = (PropertyInfo)member;
            return System.Linq.Expressions.Expression.Property( parameterExpression, pi );
        }

        /// <summary>
        /// Converts the function expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertFunctionExpression( IFunctionExpression expression )
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts the greater than expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertGreaterThanExpression( IGreaterThanExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );

            EnsureCompatible( ref a, ref b );
            return System.Linq.Expressions.Expression.GreaterThan( a, b );
        }

        /// <summary>
        /// Converts the greater than equal expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertGreaterThanOrEqualExpression( IGreaterThanOrEqualExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );

            EnsureCompatible( ref a, ref b );
            return System.Linq.Expressions.Expression.GreaterThanOrEqual( a, b );
        }

        /// <summary>
        /// Converts the inequality expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertInequalityExpression( IInequalityExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );

            EnsureCompatible( ref a, ref b );
            return System.Linq.Expressions.Expression.NotEqual( a, b );
        }

        /// <summary>
        /// Converts the less than expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertLessThanExpression( ILessThanExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );

            EnsureCompatible( ref a, ref b );
            return System.Linq.Expressions.Expression.LessThan( a, b );
        }

        /// <summary>
        /// Converts the less than or equal expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertLessThanOrEqualExpression( ILessThanOrEqualExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );

            EnsureCompatible( ref a, ref b );
            return System.Linq.Expressions.Expression.LessThanOrEqual( a, b );
        }

        /// <summary>
        /// Converts the between expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertBetweenExpression( IBetweenExpression expression ) 
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts the literal expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertLiteralExpression( ILiteralExpression expression ) 
        {
            // 1 - if it's a single quoted string strip quotes off
            // 2 - if it's a guid then convert it to a guid
            object oValue = ConvertIfGuid( expression.Value );

            if( oValue is string )
            {
                string str = oValue.ToString();
                // Only a matching pair of quotes is removed. A one-character string "'" starts and
                // ends with a quote, and Substring(1, -1) then throws.
                if( (str.StartsWith( "'" ) && str.EndsWith( "'" )) ||
                    (str.StartsWith( "\"" ) && str.EndsWith( "\"" )))
                {
                    oValue = str.Substring( 1, str.Length - 2 );
                }
            }

            return System.Linq.Expressions.Expression.Constant( oValue );
        }

        /// <summary>
        /// Converts the string to a Guid if it's in the proper format.
        /// </summary>
        /// <param name="value"></param>
        public static object ConvertIfGuid( object value )
        {
            if( !(value is string) )
            {
                return value;
            }

            string str = value.ToString();
            // Strings shorter than 36 characters are kept as they are, so short values are never
            // taken for Guids.
            if( str.Length < FormattedGuidLength )
            {
                return value;
            }

            // Quotes and then braces are removed, so both '{...}' and {...} are accepted. Trim
            // removes repeated characters too.
            str = str.TrimStart( '\'' );
            str = str.TrimEnd( '\'' );
            str = str.TrimStart( '{' );
            str = str.TrimEnd( '}' );
            if( str.Length != FormattedGuidLength )
            {
                return value;
            }

            // convert this guid to a guid instance
            if( str[8] != '-' || str[13] != '-' || str[18] != '-' || str[23] != '-' )
            {
                return value;
            }

            return new Guid( str );
        }

        /// <summary>
        /// Converts the minus expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertMinusExpression( IMinusExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );
            return System.Linq.Expressions.Expression.Subtract( a, b );
        }

        /// <summary>
        /// Converts the modulus expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertModulusExpression( IModulusExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );
            return System.Linq.Expressions.Expression.Modulo( a, b );
        }

        /// <summary>
        /// Converts the multi expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertMultiplyExpression( IMultiplyExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );
            return System.Linq.Expressions.Expression.Multiply( a, b );
        }

        /// <summary>
        /// Converts the negation expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertNegationExpression( INegationExpression expression ) 
        {
            Expression property = Convert( expression.Operand );
            return System.Linq.Expressions.Expression.Negate( property );
        }

        /// <summary>
        /// Converts the not expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertNotExpression( INotExpression expression ) 
        {
            Expression property = Convert( expression.Operand );
            return System.Linq.Expressions.Expression.Not( property );
        }

        /// <summary>
        /// Converts the or expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertOrExpression( IOrExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );
            return System.Linq.Expressions.Expression.Or( a, b );
        }

        /// <summary>
        /// Converts the parentheses expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertParenthesesExpression( IParenthesesExpression expression ) 
        {
            return Convert( expression.Operand );
        }

        /// <summary>
        /// Converts the plus expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertPlusExpression( IPlusExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );
            return System.Linq.Expressions.Expression.Add( a, b );
        }

        /// <summary>
        /// Converts the power expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertPowerExpression( IPowerExpression expression ) 
        {
            Expression a = Convert( expression.Lhs );
            Expression b = Convert( expression.Rhs );
            return System.Linq.Expressions.Expression.Power( a, b );
        }

        /// <summary>
        /// Converts the like expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertLikeExpression( ILikeExpression expression ) 
        {
            Expression oLhs = Convert( expression.Lhs );
            Expression oSqlValueFieldExpr = Convert( expression.Rhs );

            // Both sides are turned into lowercase strings so the match ignores case; a null
            // property value throws when compiled to run in memory.
            oLhs = System.Linq.Expressions.Expression.Call( oLhs, "ToString", Type.EmptyTypes );
            
            // All compares should be done in lowercase to make comparisons both case insensitive
            // and also LINQ be able to properly translate the query
            oLhs = System.Linq.Expressions.Expression.Call(oLhs, "ToLower", Type.EmptyTypes );            

            var bContainsWildcard = false;
            var bEndsWith = false;

            // Strip any '%' operators as they are not supported by LINQ but return bool flags for
            // StartsWith or Contains checks
            var oRhsConstantExpression = oSqlValueFieldExpr as ConstantExpression;
            if ( oRhsConstantExpression != null )
            {
                // A constant that is null throws here. "%abc%" gives Contains, "%abc" gives
                // EndsWith, and "abc%" or "abc" gives StartsWith; a '%' in the middle stays as a
                // literal character.
                var oRhsValue = oRhsConstantExpression.Value.ToString();
                bContainsWildcard = oRhsValue.StartsWith( Wildcard );
                bEndsWith = oRhsValue.EndsWith( Wildcard );
                oSqlValueFieldExpr = System.Linq.Expressions.Expression.Constant( oRhsValue.Trim( Wildcard.ToCharArray()) );
            }

            oSqlValueFieldExpr = System.Linq.Expressions.Expression.Call( oSqlValueFieldExpr, "ToString", Type.EmptyTypes );
            oSqlValueFieldExpr = System.Linq.Expressions.Expression.Call( oSqlValueFieldExpr, "ToLower", Type.EmptyTypes );

            if( bContainsWildcard )
            {
                if( bEndsWith )
                {
                    // This is the Contains case that LINQ can handle
                    return System.Linq.Expressions.Expression.Call( oLhs, typeof(string).GetMethod("Contains", new[] { typeof(string) }), oSqlValueFieldExpr );
                }
            }
            
            if( bContainsWildcard && !bEndsWith)
            {
                return System.Linq.Expressions.Expression.Call( oLhs, typeof(string).GetMethod("EndsWith", new[] { typeof(string) }), oSqlValueFieldExpr );
            }

            return System.Linq.Expressions.Expression.Call( oLhs, typeof (string).GetMethod("StartsWith", new[] { typeof(string) }), oSqlValueFieldExpr );
        }

        /// <summary>
        /// Converts the not like expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertNotLikeExpression( INotLikeExpression expression ) 
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Converts the in expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertInExpression( IInExpression expression ) 
        {
            Expression test = Convert( expression.TestExpression );

            var list = new List<Expression>();
            foreach( IExpression item in expression.List ) 
            {
                // Each item is brought to the test expression's type as a comparison would be,
                // for example a name or number to an enum, or a number to a nullable number.
                Expression oTest = test;
                Expression oItem = Convert( item );
                EnsureCompatible( ref oTest, ref oItem );
                list.Add( oItem );
            }

            // Every item must have the test expression's type, or NewArrayInit throws.
            Expression newArray = System.Linq.Expressions.Expression.NewArrayInit( test.Type, list );
            // The array is wrapped in a list before Contains, so the call becomes
            // Enumerable.Contains over a List of the test type.
            Expression list2 = System.Linq.Expressions.Expression.Call( typeof(Enumerable), "ToList", new[]{test.Type}, newArray );
            return System.Linq.Expressions.Expression.Call( typeof(Enumerable), "Contains", new[]{test.Type}, list2, test );    
        }


        /// <summary>
        /// Converts the not in expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertNotInExpression( INotInExpression expression ) 
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Converts the trinary expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public Expression ConvertTrinaryExpression( ITrinaryExpression expression ) 
        {
            throw new NotSupportedException();
        }
    }
}
