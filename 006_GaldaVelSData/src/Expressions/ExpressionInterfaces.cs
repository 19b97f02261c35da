using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq.Expressions;
using System.Runtime.InteropServices;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// An expression that can be assigned to, e.g. fields and properties, but also variables.
    /// The environment that the expression is evaluated in contains the variables.
    /// </summary>

    [ComVisible(true), Guid("1B246A0A-CD8C-409a-874E-50E13830EC61")]
    public interface IAssignableExpression : IExpression
    {
        /// <summary>
        /// Writes the value into whatever the expression denotes. For variables the target storage
        /// is held in the environment rather than in the expression itself.
        /// </summary>
        void SetValue(object value, IExpressionEnvironment environment);
    }

    /// <summary>
    /// Assigns values to left-hand-side expressions (fields and  
    /// properties (possibly read-only)).
    /// </summary>
    [ComVisible(true), Guid("8955C4C1-7F05-476f-8A14-6FDA366E4E10")]
    public interface IAssignmentExpression : IExpression
    {
        /// <summary>
        /// The target of the assignment; only assignable expressions can stand on the left-hand
        /// side.
        /// </summary>
        IAssignableExpression Field
        {
            get;
        }
        /// <summary>
        /// The right-hand side, which is evaluated to produce the value handed to Field.SetValue.
        /// </summary>
        IExpression RValue
        {
            get;
        }
    }

    /// <summary>
    /// Between expression (extension to the lcx-rules)
    /// </summary>
    [ComVisible(true), Guid("464230EE-F832-4933-9E8F-C64C03A7FB38")]
    public interface IBetweenExpression : IExpression
    {
        /// <summary>
        /// This is the value tested against both bounds; the bounds are separate expressions, so
        /// each can be computed at run time.
        /// </summary>
        IExpression TestExpression
        {
            get;
        }
        IExpression LowerBound
        {
            get;
        }
        IExpression UpperBound
        {
            get;
        }
    }

    /// <summary>
    /// A binary operator expression.
    /// </summary>
    [ComVisible(true), Guid("26ECE1D1-C709-4a9a-826E-66EEB430C4C0")]
    public interface IBinaryOperatorExpression : IExpression
    {
        /// <summary>
        /// Left operand; which operator applies is decided by the implementing type, because this
        /// interface does not carry it.
        /// </summary>
        IExpression Lhs
        {
            get;
        }

        IExpression Rhs
        {
            get;
        }
    }

    /// <summary>
    /// An expression that performs a switch over the possible values of
    /// its test expression.
    /// </summary>
    [ComVisible(true), Guid("C5C4298D-E01F-4230-BEF0-982C08B2EE55")]
    public interface ICaseExpression : IExpression
    {
        /// <summary>
        /// The value being switched over, which is compared against each candidate match.
        /// </summary>
        IExpression TestExpression
        {
            get;
        }

        /// <summary>
        /// The expression whose result is matched against TestExpression.
        /// </summary>
        IExpression MatchingExpression
        {
            get;
        }
    }

    /// <summary>
    /// Data field with a known name and value, where the value can be null.
    /// </summary>
    [ComVisible(true), Guid("870575A5-7F3F-4749-837C-03BBF19D46EB")]
    public interface IDataField
    {
        string Name
        {
            get;
        }

        /// <summary>
        /// The declared type of the field; Value may still be null, so code must not rely on
        /// Value.GetType().
        /// </summary>
        Type Type
        {
            get;
        }

        object Value
        {
            get;
            // Settable even when ReadOnly is true at the contract level, so callers should check
            // ReadOnly before assigning.
            set;
        }

        bool ReadOnly
        {
            get;
        }

        string Description
        {
            get;
        }
    }

    /// <summary>
    /// Collection of data fields addressable by name.
    /// </summary>
    [ComVisible(true), Guid("8DE4A6CE-FE33-4a31-96CF-0ED9E9F398C5")]
    public interface IDataFields : IEnumerable<IDataField>
    {
        /// <summary>
        /// Returns null if no field exists with that name.
        /// </summary>
        IDataField this[string name]
        {
            get;
        }

        /// <summary>
        /// Lets callers test for a name without relying on the indexer returning null.
        /// </summary>
        bool Contains(string name);
    }

    /// <summary>
    /// A regular expression object model expression.
    /// </summary>
    [ComVisible(true), Guid("D61DE77E-9F2D-4feb-BD78-9004B80BEAC5")]
    public interface IExpression
    {
        /// <summary>
        /// A componentised expression has children.
        /// </summary>
        IExpressions Children
        {
            // Can be used to walk the whole tree, for example when Reset is propagated down to
            // every node.
            get;
        }

        /// <summary>
        /// Evaluates the expression in the context of the specified environment.
        /// Returns the evaluated value.
        /// </summary>
        object Evaluate(IExpressionEnvironment env);

        /// <summary>
        /// Check that the types used in the expression are consistent for all permutations of values.
        /// For example 'foo' + 'bar' is (string), but 'foo' + x could be either (string) or (exponent) and so is not consistent.
        /// Throws InvalidOperationException if the types are not consistent.'
        /// Result is the value type.
        /// </summary>
        Type CheckTypes(IExpressionEnvironment env);

        /// <summary>
        /// Reset all expressions in the expression tree to a state from which they can be (re)evaluated.
        /// </summary>
        void Reset();

        /// <summary>
        /// Start line of expression in try automate source.
        /// </summary>
        int StartLine
        {
            // The four position properties together bound the source span of the expression, which
            // allows errors to be reported against the text.
            get;
        }

        /// <summary>
        /// Start character of expression in try automate source.
        /// </summary>
        int StartCharacter
        {
            get;
        }

        /// <summary>
        /// End line of expression in try automate source.
        /// </summary>
        int EndLine
        {
            get;
        }

        /// <summary>
        /// End character of expression in try automate source.
        /// </summary>
        int EndCharacter
        {
            get;
        }

        /// <summary>
        /// Compileerers and optimizers can save information on expressions through the state property.
        /// </summary>
        object State
        {
            // Opaque per-node storage; the interface places no rule on its type, so each consumer
            // must check what it reads back.
            get;
            set;
        }
    }

    /// <summary>
    /// An expression data field - one that is evaluated by the associated contained expression
    /// </summary>
    [ComVisible(true), Guid("F3BCE742-F389-45d2-9D59-253154529521")]
    public interface IExpressionDataField : IDataField
    {
        /// <summary>
        /// The expression that is evaluated to get the value
        /// the value is cached in the parent ExpressionDataField
        /// </summary>
        IExpression Expression
        {
            get; 
        }            
    }

    /// <summary>
    /// A regular expression environment, containing data fields and functions.
    /// </summary>
    [ComVisible(true), Guid("A15F950D-0122-4f14-9FA3-7FF12991F572")]
    public interface IExpressionEnvironment
    {
        /// <summary>
        /// Data fields referenced by NAME and TYPE reference expressions and used to
        /// evaluate property ACCESS expressios and FUNCTIONS.
        /// </summary>
        IDataFields Fields { get; }

        /// <summary>
        /// Functions to evaluate with function expressions.
        /// </summary>
        IFunctions Functions { get; }
    }

    /// <summary>
    /// Has no ComVisible attribute or Guid, unlike the surrounding contracts.
    /// </summary>
    public interface IFastMethodInvoker
    {
        /// <summary>
        /// Takes the same shape as reflection's MethodInfo.Invoke: a target, which may be null for
        /// static members, and a positional argument array.
        /// </summary>
        object Invoke(object target, object[] parameters);
    }

    /// <summary>
    /// A regular expression object model expression that can be
    /// assigned by the a system function.
    ///
    /// $field/$this
    ///
    /// IExpressionEnvironment vars include the current field/or current dialog state
    /// </summary>
    [ComVisible(true), Guid("85211B84-7A49-46d3-932D-14CCE32D2386")]
    public interface IFieldExpression : IAssignableExpression, IExpression
    {
        /// <summary>
        /// Name of field expression.
        /// </summary>
        string FieldName
        {
            get;
        }
    }

    /// <summary>
    /// A regular expression int terface.
    /// </summary>
    [ComVisible(true), Guid("2FCA5A31-2052-47ca-982F-6F622D5FBF8A")]
    public interface IFunction
    {
        string Name
        {
            get;
        }

        /// <summary>
        /// Params let callers pass arguments inline. When RawExpressionParameters is true, the
        /// arguments arrive as IExpression instances rather than as evaluated values.
        /// </summary>
        object Invoke(IExpressionEnvironment env, params object[] parameters);
        
        /// <summary>
        /// Check that the passed argument types are allowed and return the result type of this function.
        /// </summary>
        Type CheckTypes(params Type[] paramTypes);

        /// <summary>
        /// Clears any per-evaluation state so the function can be invoked again from a clean start,
        /// in the same way as IExpression.Reset.
        /// </summary>
        void Reset();

        string Category
        {
            get;
        }

        string Description
        {
            get;
        }

        /// <summary>
        /// Expected to line up index by index with ParameterDescriptions.
        /// </summary>
        string[] ParameterNames
        {
            get;
        }

        string[] ParameterDescriptions
        {
            get;
        }

        /// <summary>
        /// Compile erers and optimizers can save information on functions through the state property.
        /// </summary>
        object State
        {
            get;
            set;
        }

        /// <summary>
        /// Tells the evaluator how deeply nested function arguments must be resolved before this
        /// function is invoked.
        /// </summary>
        RequiresMultiplePassEvaluation RequiresMultiplePassEvaluation
        {
            get;
        }

        /// <summary>
        /// When true, the function expects to receive the expression environment.
        /// </summary>
        bool ExpressionEnvironmentParameter
        {
            get;
        }

        /// <summary>
        /// Indicates whether the parameters should be handed to the IFunction.Invoke method as IExpression instances
        /// </summary>
        bool RawExpressionParameters
        {
            get;
        }

        /// <summary>
        /// A list of required fields (in the Fields collection) used by this function
        /// </summary>
        string[] RequiredFields
        {
            get;
        }

        /// <summary>
        /// Expose the schema details of the expression if available.
        /// 
        /// This method returns null if called on an expression that does not return schema details.
        /// </summary>
        ISchemaDetails SchemaDetails
        {
            get;
        }
    }

    /// <summary>
    /// A regular expression object model function expression.
    /// </summary>
    [ComVisible(true), Guid("C85E0556-1A28-492f-8045-38B06B808EAC")]
    public interface IFunctionExpression : IExpression
    {
        string FunctionName
        {
            get;
        }

        /// <summary>
        /// Expose the schema details of the expression if available.
        /// 
        /// This method returns null if called on an expression that does not return schema details.
        /// </summary>
        ISchemaDetails GetSchemaDetails(IExpressionEnvironment env);
    }

    /// <summary>
    /// Collection of functions addressable by name.
    /// </summary>
    [ComVisible(true), Guid("22F45BD9-4840-42ac-BB9C-3FAFE442B6D0")]
    public interface IFunctions : IEnumerable<IFunction>
    {
        /// <summary>
        /// Returns the function with the specified name and types.
        /// </summary>
        IFunction this[string name, Type[] paramTypes]
        {
            // Functions may be overloaded by name, so the lookup needs both the name and the
            // argument types to select one.
            get;
        }


        /// <summary>
        /// Return all of the matching functions by name.
        /// </summary>
        IFunction[] this[string name]
        {
            // Returns every overload that shares the name.
            get;
        }

        /// <summary>
        /// The overload-aware check; the single-argument Contains matches on name alone.
        /// </summary>
        bool Contains(string name, Type[] paramTypes);

        bool Contains(string name);
    }

    /// <summary>
    /// If expression.
    /// </summary>
    [ComVisible(true), Guid("A067E60D-B744-4a38-8984-A3696D0B8592")]
    public interface IIfExpression : IExpression
    {
        IExpression TestExpression
        {
            get;
        }
        IExpression TrueExpression
        {
            get;
        }
        IExpression FalseExpression
        {
            get;
        }
    }

    /// <summary>
    /// Matches TestExpression against a list whose items may have different types, so type checking
    /// cannot demand a single common type.
    /// </summary>
    [ComVisible(true), Guid("2E22E7D8-5293-4f81-A2E8-561A1809C40C")]
    public interface IInExpression : IExpression
    {
        IExpression TestExpression
        {
            get;
        }

        /// <summary>
        /// List of expressions to match, sub-expressions can be literals or expressions of inconsistent types.
        /// </summary>
        IExpressions List
        {
            get;
        }
    }

    /// <summary>
    /// A simple literal expression.
    /// </summary>
    [ComVisible(true), Guid("74FC2A51-4858-4ab9-8552-8DE3DAD05B12")]
    public interface ILiteralExpression : IExpression
    {
        object Value
        {
            get;
        }

        Type ValueType
        {
            get;
        }
    }

    /// <summary>
    /// A regular expression object model method expression.
    /// </summary>
    [ComVisible(true), Guid("292EB014-8785-4cec-8CEB-05C0DA9DB239")]
    public interface IMethodExpression : IExpression
    {
        string MethodName
        {
            get;
        }
    }

    /// <summary>
    /// The negated counterpart of IInExpression, with the same shape.
    /// </summary>
    [ComVisible(true), Guid("8C1739D6-D09F-468b-B6C6-05E758F806AC")]
    public interface INotInExpression : IExpression
    {
        IExpression TestExpression
        {
            get;
        }

        /// <summary>
        /// List of expressions to match, sub-expressions can be literals or expressions of inconsistent types.
        /// </summary>
        IExpressions List
        {
            get;
        }
    }

    /// <summary>
    /// Extends the string details with DecimalPlaces, so numeric values also carry a Length.
    /// </summary>
    public interface INumericalSchemaDetails : IStringSchemaDetails
    {
        int DecimalPlaces
        {
            get;
        }
    }

    /// <summary>
    /// Assignable, so a property access can appear on the left-hand side of an assignment.
    /// </summary>
    [ComVisible(true), Guid("AEBDBF57-BD87-466d-BC11-D0EB2C8B838A")]
    public interface IPropertyExpression : IAssignableExpression, IExpression
    {
        string PropertyName
        {
            get;
        }
    }

    /// <summary>
    /// A read-only assignable expression - will fail (throw an expression) when attempting to read 
    /// in a read-only state.
    /// </summary>
    [ComVisible(true), Guid("D56B8CE7-2937-4648-B935-F1CBA328EB32")]
    public interface IReadOnlyAssignableExpression : IAssignableExpression
    {
        /// <summary>
        /// Returns whether the target is read-only in the given environment, so the answer can
        /// change from one environment to another.
        /// </summary>
        bool CheckReadOnly(IExpressionEnvironment env);
    }

    /// <summary>
    /// Internal, so it cannot be implemented outside this assembly.
    /// </summary>
    internal interface ISchemaDetailsProvider
    {
        ISchemaDetails GetSchemaDetails(object o);
    }
    
    [ComVisible(true), Guid("CC5975C4-839D-4718-A821-2F81A7162DC6")]
    public interface ISortExpression : IExpression
    {
        IExpression Lhs
        {
            get;
        }

        /// <summary>
        /// False means ascending order.
        /// </summary>
        bool Descending
        {
            get;
        }
    }

    public interface IStringSchemaDetails : ISchemaDetails
    {
        int Length
        {
            get;
        }
    }

    [ComVisible(true), Guid("8C3413E2-382C-4bc2-AA7F-260AEE94B457")]
    public interface ISwitchExpression : IExpression
    {
        IExpression TestExpression
        {
            get;
        }

        IExpressions Cases
        {
            get;
        }
    }

    /// <summary>
    /// Ternary expression.
    /// </summary>
    [ComVisible(true), Guid("A62F3CEB-3D43-4622-BAD7-B2081C9EA3AF")]
    public interface ITrinaryExpression : IExpression
    {
        IExpression TestExpression
        {
            get;
        }
        IExpression TrueExpression
        {
            get;
        }
        IExpression FalseExpression
        {
            get;
        }
    }

    [ComVisible(true), Guid("255E73A8-F9B7-4563-ACF0-97E2742EBC04")]
    public interface IUnaryOperatorExpression : IExpression
    {
        IExpression Operand
        {
            get;
        }
    }

            /// <summary>
            /// A bitwise flags enum, so values combine with OR; for example, 3 enables both
            /// behaviours. New values must be powers of two.
            /// </summary>
            [Flags]
    public enum QuirksProcessing
    {
        /// <summary>
        /// No anti-quirks processing
        /// </summary>
        None = 0,
        /// <summary>
        /// In DorlaLix the divide operator (/) returns '0' when the divisor (rhs) is '0' - this flag indicates that this should be
        /// the behaviour.
        /// </summary>
        DivByZeroIsZero = 1,

        /// <summary>
        /// In DorlaLix all property accesses on an object evaluate to NULL when the object itself is NULL - this flag indicates that this should be the behaviour.
        /// </summary>
        MemberAccessOnNullObjectsIsNull = 2,
    }

    /// <summary>
    /// Values run from Single as 0 through Full as 4, in increasing order of nesting depth.
    /// </summary>
    [ComVisible(true)]
    public enum RequiresMultiplePassEvaluation
    {
        /// <summary>
        /// None of the parameters should contain further items
        /// </summary>
        Single = 0,
        /// <summary>
        /// All of the parameters should contain no further function expressions
        /// </summary>
        EvalSingle,
        /// <summary>
        /// At least one of the parameters should evaluate to another function
        /// </summary>
        Two,
        /// <summary>
        /// At least one of the parameters should evaluate to another function with at least two parameters
        /// </summary>
        EvalTwo,
        /// <summary>
        /// At least one of the parameters to the function is a nested function that requires multiple pass
        /// evaluation
        /// </summary>
        Full,
    }
}
