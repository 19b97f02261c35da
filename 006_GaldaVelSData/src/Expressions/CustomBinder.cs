using System;
using System.Reflection;
using System.Globalization;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// This class represents a .NET language integration custom type binder used by the expression
	/// evaluator to support Nullable types.
	/// </summary>
	/// <remarks>
	/// This class mainly defers to the Default binder except in the overridden methods. It is marked
	/// with a private constructor and a default singleton as there is no reason not to share the same
	/// binder across all expressions for the lifetime of the application. Creating the Default binder
	/// could come at some weight and this removes the need for a pool of binders.
	/// </remarks>
	internal class CustomBinder : Binder
	{
		#region Private members

		/// <summary>
		/// There is one shared instance. It holds no per-call state, so every expression can reuse
		/// it.
		/// </summary>
		static CustomBinder _oCurrent = new CustomBinder();
		Binder _oDefaultBinder;
		/// <summary>
		/// The two tables are read by index. Matching positions across the tables give promotion
		/// ranks, so reordering or inserting entries changes FindCommonType results.
		/// </summary>
		static Type[] _oSignedPrimitiveTypes = { typeof( SByte ), typeof( Int16 ), typeof( Int32 ), typeof( System.Int64 ), typeof( Single ), typeof( Double ), typeof( Decimal ) };
		static Type[] _oUnsignedPrimitiveTypes = { typeof( System.Byte ), typeof( UInt16 ), typeof( UInt32 ), typeof( UInt64 ) };

		#endregion

		#region constructor

		/// <summary>
		/// Gets the singleton instance of the <see cref="CustomBinder"/> class.
		/// </summary>
		public static CustomBinder Current
		{
			get { return _oCurrent; }
		}

		/// <summary>
		/// Private constructor to support the singleton pattern - a global use of the
		/// <see cref="CustomBinder"/> singleton should supply all methods of this class.
		/// </summary>
		private CustomBinder()
		{
			// Everything except ChangeType, SelectMethod and the helpers defers to the framework's
			// default binder.
			_oDefaultBinder = Type.DefaultBinder;
		}

		#endregion

		#region Overridden Binder methods

		/// <summary>
		/// Select a field from the set of fields and returns the field that best matches the given arguments.
		/// </summary>
		/// <param name="bindingAttr"></param>
		/// <param name="match"></param>
		/// <param name="value"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public override System.Reflection.FieldInfo BindToField( BindingFlags bindingAttr, FieldInfo[] match, object value, CultureInfo culture )
		{
			return _oDefaultBinder.BindToField( bindingAttr, match, value, culture );
		}

		/// <summary>
		/// Selects a method from the set of methods and returns the method that best matches the given
		/// arguments.
		/// </summary>
		/// <param name="bindingAttr"></param>
		/// <param name="match"></param>
		/// <param name="args"></param>
		/// <param name="modifiers"></param>
		/// <param name="culture"></param>
		/// <param name="names"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		public override System.Reflection.MethodBase BindToMethod( BindingFlags bindingAttr, MethodBase[] match, ref object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] names, out object state )
		{
			return _oDefaultBinder.BindToMethod( bindingAttr, match, ref args, modifiers, culture, names, out state );
		}

		/// <summary>
		/// Changes the type of the object parameter.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="type"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public override object ChangeType( object value, Type type, CultureInfo culture )
		{
			// A missing value becomes the target's default: 0 for int, and null for reference
			// types. A null or DBNull never throws here.
			if ( value == null || value == System.DBNull.Value )
			{
				if ( type.IsValueType )
					return Activator.CreateInstance( type );
				return null;
			}

			Type valueType = value.GetType();
			// No conversion is done when the value already fits, so the same instance is returned.
			if ( type.IsAssignableFrom( valueType ) )
				return value;

			// if the value provided is an integer, string or enum, see if we can match
			// start by trying to see if the target is an Enum
			if ( type.IsEnum )
			{
				// if the Enum name format was provided, just parse the value
				if ( valueType == typeof( int ) || valueType == typeof( string ) )
				{
					try
					{
						// Parsing is case-sensitive. An int is parsed through its text, so 2 maps
						// to the member with value 2.
						return Enum.Parse( type, value.ToString(), false );
					}
					catch ( ArgumentException )
					{
						// A bad enum name or number is reported as undefined, not as a type error.
						throw new ExpressionUndefinedException( "'" + value.ToString() + "' is not a valid value for the '" + type.FullName + "' type", null );
					}
				}
			}

			// fallback - call default conversion processing
			try
			{
				// Any failure in Convert.ChangeType, such as a format error, overflow or
				// unsupported cast, becomes an ExpressionTypeException.
				return Convert.ChangeType( value, type, culture );
			}
			catch
			{
				throw new ExpressionTypeException( "Cannot convert object of type '" + valueType.FullName + "' to '" + type.FullName + "'", null );
			}
		}

		/// <summary>
		/// Changes the type of the object parameter, with no culture.
		/// </summary>
		public object ChangeType( object value, Type type )
		{
			return ChangeType( value, type, null );
		}

		/// <summary>
		/// Rearranges an argument list so the arguments are placed in the correct position.
		/// </summary>
		/// <param name="args"></param>
		/// <param name="state"></param>
		public override void ReorderArgumentArray( ref object[] args, object state )
		{
			_oDefaultBinder.ReorderArgumentArray( ref args, state );
		}

		/// <summary>
		/// Selects a method to invoke from the set of methods implementing the named method signature.
		/// </summary>
		/// <param name="bindingAttr"></param>
		/// <param name="match"></param>
		/// <param name="types"></param>
		/// <param name="modifiers"></param>
		/// <returns></returns>
		public override MethodBase SelectMethod( BindingFlags bindingAttr, System.Reflection.MethodBase[] match, Type[] types, ParameterModifier[] modifiers )
		{
			// first, ask the default to do its job
			MethodBase selecedMethodBase = _oDefaultBinder.SelectMethod( bindingAttr, match, types, modifiers );

			// if the default binder couldn't bind it, we'll try to handle it instead here
			if ( selecedMethodBase == null )
			{
				// The fallback takes the first method whose parameter count matches and whose
				// parameters can all be converted. Declaration order in match decides ties.
				foreach ( MethodBase mb in match )
				{
					// retrieve the params in this method and see if there are as many as in our type searcher guy
					ParameterInfo[] pi = mb.GetParameters();
					if ( pi.Length == types.Length )
					{
						// we can evaluate its params now, if they are all supported, then we got one guy
						bool found = true;
						for ( int t = 0; t < pi.Length && found != false; t++ )
						{
							// This uses the looser CanChangeType rules rather than exact matching.
							if ( CanChangeType( pi[t].ParameterType, types[t] ) == false )
								found = false;
						}
						if ( found == true )
						{
							selecedMethodBase = mb;
							break;
						}
					}
				}
			}
			// The result is null when neither the default binder nor the fallback finds a match.
			return selecedMethodBase;
		}

		/// <summary>
		/// Selects a property from the set of properties by deferring to the default binder.
		/// </summary>
		/// <param name="bindingAttr"></param>
		/// <param name="match"></param>
		/// <param name="returnType"></param>
		/// <param name="indexes"></param>
		/// <param name="modifiers"></param>
		/// <returns></returns>
		public override PropertyInfo SelectProperty( BindingFlags bindingAttr, PropertyInfo[] match, Type returnType, Type[] indexes, ParameterModifier[] modifiers )
		{
			return _oDefaultBinder.SelectProperty( bindingAttr, match, returnType, indexes, modifiers );
		}

		/// <summary>
		/// This method determines if a parameter supplied at runtime can be converted to the 
		/// specific type that the method parameter expects.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="source"></param>
		/// <returns>
		/// Returns true if the parameter can be converted, false otherwise.
		/// </returns>
		internal static bool CanChangeType( Type target, Type source )
		{
			// Any pair of primitives counts as convertible, even narrowing ones such as double to
			// byte. Overflow shows up only later, when the value is converted.
			if ( target.IsAssignableFrom( source ) )
				return true;
			if ( target.IsPrimitive && source.IsPrimitive )
				return true;
			if ( target.IsEnum )
			{
				// These are the same enum inputs that ChangeType accepts: an int or a name string.
				if ( source == typeof( int ) || source == typeof( string ) )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Determines the lowest of two types, used to overcome Nullable types in delegates.
		/// </summary>
		/// <param name="type1"></param>
		/// <param name="type2"></param>
		/// <returns></returns>
		public static Type FindCommonType( Type type1, Type type2 )
		{
			// Identical types return immediately, so the promotion tables are not consulted.
			if ( type1 == type2 )
				return type1;

			// look for promotion.
			if ( type1.IsValueType && type2.IsValueType )
			{
				// we only support primitive value type operation, and Decimal, the widest signed type
				if ( ( type1.IsPrimitive || type1 == typeof( Decimal ) ) && ( type2.IsPrimitive || type2 == typeof( Decimal ) ) )
				{
					// we prefer signed types over unsigned types
					int signed1 = Array.IndexOf( _oSignedPrimitiveTypes, type1 );
					bool isSigned1 = signed1 != -1;
					if ( !isSigned1 )
						signed1 = Array.IndexOf( _oUnsignedPrimitiveTypes, type1 );

					int signed2 = Array.IndexOf( _oSignedPrimitiveTypes, type2 );
					bool isSigned2 = signed2 != -1;
					if ( !isSigned2 )
						signed2 = Array.IndexOf( _oUnsignedPrimitiveTypes, type2 );

					// The wider rank wins. For example, Int32 (index 2) with Double (index 5)
					// gives Double.
					int signedOverall = Math.Max( signed1, signed2 );
					// If either side is signed, the signed table is used. For example, Byte
					// (unsigned index 0) with Int16 (signed index 1) gives Int16, and UInt32
					// (index 2) with SByte (index 0) gives Int32. Char and Boolean are in neither
					// table, so their index is -1, and with any other type the other type's rank
					// wins.
					if ( isSigned1 || isSigned2 )
						return _oSignedPrimitiveTypes[signedOverall];
					return _oUnsignedPrimitiveTypes[signedOverall];
				}
				// An enum paired with an int takes the enum type.
				if ( type1.IsEnum && type2 == typeof( int ) )
					return type1;
				if ( type2.IsEnum && type1 == typeof( int ) )
					return type2;
				// Non-primitive value types that differ, such as DateTime and decimal, have no
				// common type.
				return null;
			}
			else if ( type1.IsAssignableFrom( type2 ) )
				return type1;
			else if ( type2.IsAssignableFrom( type1 ) )
				return type2;
			else if ( type1.IsEnum )
			{
				// now, if we have an int or a string, this is also pretty safe to assign the type to
				if ( type2 == typeof( int ) || type2 == typeof( string ) )
					return type1;
			}
			// This check runs on its own, so it also covers the case where type1 is an enum but
			// type2 is not int or string.
			if ( type2.IsEnum )
			{
				// the same thing only reversed, we'll pick type2 as more specific in this condition
				if ( type1 == typeof( int ) || type1 == typeof( string ) )
					return type2;
			}
			// Unrelated reference types fall back to object rather than failing.
			return typeof( object );
		}

		#endregion Overridden Binder methods
	}
}
