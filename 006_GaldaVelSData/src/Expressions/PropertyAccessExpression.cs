using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// Represents a 'PropertyAccess' expression operator that evaluates to the a property on the target
	/// object. Supports true POCO and weakly-typed objects that implement the IDataFiles interface.
	/// </summary>
	/// <Notes>
	/// This expression implements access to both strongly-typed, weakly typed and element name access for
	/// other objects. Examples:
	/// 
	/// CustomObjectInstance->Field_1 - strongly typed object property 
	/// 
	/// A weakly-typed object (IDataFiles implementation) uses the array operator:
	/// 
	/// WeaklyTypedDataFilesObject['Field_One']
	/// 
	/// The other option is for querying like an Entity Query - referring to the 'field name' property:
	/// 
	/// Multiple->Child->Property
	/// 
	/// This will result in a multi-level (multiple result, multiple child, and then property access)
	/// 
	///	It is possible to recurse into a multiple child - such as CustomObject->List of multiples->properties
	/// like this:
	/// 
	/// CustomObject->List->First()->Property - get first element in list, returns first object, then accessed the property off
	/// the object. In this usage, it is very similar to a multitype, that is, you have restricted MyObj->Child to
	/// a single return element (via First method call) and then you access the property and the structure that is returned
	/// is a single property value, not a collected list.
	///	</Notes>
	public class PropertyAccessExpression : Expression, IPropertyExpression
	{
		/// <summary>
		/// The resolved accessor is cached on the node by the first CheckTypes. After that, at most
		/// one of the property info, descriptor or field is used, tried in that order.
		/// </summary>
		private string _strProperty;
		PropertyDescriptor _oProperty = null;
		PropertyInfo _oPropertyInfo = null;
		/// <summary>
		/// The fast invokers are built lazily the first time the property is read or written, and
		/// then reused.
		/// </summary>
		IFastMethodInvoker _oGetInvoker = null;
		IFastMethodInvoker _oSetInvoker = null;
		IDataField _oField = null;

		/// <summary>
		/// Creates a new instance of the <see cref="PropertyAccessExpression"/> expression.
		/// </summary>
		/// <param name="target">The target expression.</param>
		/// <param name="name">The name of the property to evaluate on the target.</param>
		/// <param name="startLine">The starting line number of the range of characters that comprise the expression.</param>
		/// <param name="startChar">The starting character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		/// <param name="endLine">The ending line number of the range of characters that comprise the expression.</param>
		/// <param name="endChar">The ending character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		public PropertyAccessExpression( IExpression target, string name, int startLine, int startChar, int endLine, int endChar ) : base(startLine, startChar, endLine, endChar)
		{
			// The target is always Children[0]. Evaluate, CheckTypes and ToString all read it from
			// there.
			this.Children.Add( target );
			_strProperty = name;
		}

		#region Overridden Expression methods

		/// <summary>
		/// Evaluates the given expression and returns the value.
		/// </summary>
		/// <param name="env"></param>
		/// <returns></returns>
		public override object Evaluate( IExpressionEnvironment env )
		{
			// make sure we have undertaken type checking before calling the evaluation method
			if ( _oPropertyInfo == null && _oProperty == null && _oField == null )
				this.CheckTypes( env );

			// A property info or descriptor is resolved against the target's type, so the target
			// must be evaluated again on every call.
			if ( _oPropertyInfo != null || _oProperty != null )
			{
				object view = Children[0].Evaluate( env );

				// return the value as decided in the type checking method
				if ( view == null || view == DBNull.Value )
				{
					// A null or DBNull target gives null only when this quirk flag is set. Without
					// the flag, the call goes ahead with a null target.
					if ( (ExpressionLibrary.QuirksProcessing & QuirksProcessing.MemberAccessOnNullObjectsIsNull) != 0 )
						return null;
				}

				// determine if the reference was a complex view or a reflection property
				if ( _oPropertyInfo != null )
				{
					// if the modifier/accessor method (get/set) is empty, then emit it now (JIT initialization)
					if ( _oGetInvoker == null )
						FastPropertyInvokerFactory.GetFastPropertyInvokers( _oPropertyInfo, out _oGetInvoker, out _oSetInvoker );
					// run the method and return the results
					return _oGetInvoker.Invoke( view, null );
				}

				// A descriptor is used when reflection finds no public property, which covers
				// properties supplied through TypeDescriptor.
				return _oProperty.GetValue( view );
			}

			// if the expression was an indexed data field, simply return it's value - the type has already
			// been checked before
			return ( (IDataFields)Children[0].Evaluate( env ) )[_strProperty].Value;
		}

		/// <summary>
		/// Checks the argument and expression types and ensures they are compatible on an operator-by-operator
		/// basis.
		/// </summary>
		/// <param name="env">A <see cref="IExpressionEnvironment"/> containing parameter and bind variable values.</param>
		/// <returns></returns>
		public override Type CheckTypes( IExpressionEnvironment env )
		{
			// The target must type-check first. A null type means the target is not something a
			// property can be read from.
			Type sourceType = this.Children[0].CheckTypes( env );

			if ( sourceType == null )
			{
				throw new ExpressionTypeException( "Cannot access property '" + _strProperty + "' - target is not a valid object.", this );
			}

			// The value is kept across both passes so the target is evaluated at most once while
			// types are resolved.
			object testValue = null;

			// Pass 1 uses the static type. Pass 2 uses the runtime type of the evaluated target,
			// so members of a derived type can still be found.
			for ( int pass = 1; pass <= 2; pass++ )
			{
				if ( pass == 2 )
				{
					// If the target cannot be evaluated while types are checked, resolution stops,
					// and the undefined-property error below is raised.
					try
					{
						if ( testValue == null )
							testValue = this.Children[0].Evaluate( env );
						sourceType = testValue.GetType();
					}
					catch
					{
						break;
					}
				}

				// For a field collection, the field object itself is cached for its type. Values
				// are read and written on the current target.
				if ( typeof( IDataFields ).IsAssignableFrom( sourceType ) )
				{
					if ( testValue == null )
						testValue = this.Children[0].Evaluate( env );
					_oField = ( (IDataFields)testValue )[_strProperty];
					break;
				}

				// Reflection takes priority over descriptors. A descriptor is looked up only when
				// no public property of that name exists.
				_oPropertyInfo = sourceType.GetProperty( _strProperty );
				if ( _oPropertyInfo == null )
				{
					_oProperty = TypeDescriptor.GetProperties( sourceType )[_strProperty];
				}
				if ( _oPropertyInfo != null || _oProperty != null )
					break;
			}

			// if property could not be found by descriptor or reflection, throw (expression undefined)
			if ( _oPropertyInfo == null && _oProperty == null && _oField == null )
				throw new ExpressionUndefinedException( "Cannot access property '" + _strProperty + "' - property does not exist.", this );

			// The returned type follows the same priority order as Evaluate.
			if ( _oPropertyInfo != null )
				return _oPropertyInfo.PropertyType;
			if ( _oProperty != null )
				return _oProperty.PropertyType;
			return _oField.Type;
		}

		#endregion Overridden Expression methods

		#region IPropertyExpression Members

		/// <summary>
		/// Gets the fully qualified name of the property being accessed.
		/// </summary>
		public string PropertyName
		{
			// This is the name exactly as parsed. It is not qualified with the target.
			get { return _strProperty; }
		}

		#endregion

		#region IAssignableExpression Members

		/// <summary>
		/// This method evaluates an expression in order to set a property - the
		/// left hand name is an object decorated with property descriptors
		/// or a simple reflection type reference.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="environment"></param>
		public void SetValue( object value, IExpressionEnvironment environment )
		{
			// make sure we have undertaken type checking before calling the evaluation method
			if ( _oPropertyInfo == null && _oProperty == null && _oField == null )
				this.CheckTypes( environment );

			// determine if the reference was a complex view or a reflection property
			if ( _oPropertyInfo != null )
			{
				// if the modifier/accessor method (get/set) is empty, then emit it now (JIT initialization)
				if ( _oGetInvoker == null )
					FastPropertyInvokerFactory.GetFastPropertyInvokers( _oPropertyInfo, out _oGetInvoker, out _oSetInvoker );
				// run the method - return the results
				_oSetInvoker.Invoke( this.Children[0].Evaluate( environment ), new object[] {
                    CustomBinder.Current.ChangeType( value, _oPropertyInfo.PropertyType, null )
                } );
			}
			else if ( _oProperty != null )
				_oProperty.SetValue( this.Children[0].Evaluate( environment ), CustomBinder.Current.ChangeType( value, _oProperty.PropertyType, null ) );
			else
				( (IDataFields)this.Children[0].Evaluate( environment ) )[_strProperty].Value = CustomBinder.Current.ChangeType( value, _oField.Type, null );
		}

		/// <summary>
		/// Determines whether the target property is read-only.
		/// </summary>
		/// <returns></returns>
		public bool CheckReadOnly( IExpressionEnvironment env )
		{
			// make sure we have undertaken type checking before calling the evaluation method
			if ( _oPropertyInfo == null && _oProperty == null && _oField == null )
				this.CheckTypes( env );

			// determine if the reference was a complex view or a reflection property
			if ( _oPropertyInfo != null )
				return !_oPropertyInfo.CanWrite;
			// For a field collection, the read-only flag comes from the cached field.
			if ( _oProperty != null )
				return _oProperty.IsReadOnly;
			return _oField.ReadOnly;
		}

		#endregion

		#region Overridden Expression methods

		/// <summary>
		/// This implements the <see cref="IVisitable"/> interface by causing double-dispatch against the given <see cref="ExpressionVisitor"/> parameter.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		protected override void AcceptCore(ExpressionVisitor visitor)
		{
			if ( visitor.OnVisiting( this ) && this.ChildrenCount > 0 )
				AcceptChildren( visitor, this.Children );
			visitor.OnVisited( this );
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override string ToString()
		{
			// Property access is rendered with the "->" syntax, regardless of how it was written.
			return this.Children[0].ToString() + "->" + this.PropertyName;
		}

		#endregion Overridden Expression methods
	}
}
