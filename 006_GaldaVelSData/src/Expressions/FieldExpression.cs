/*
 * Reads and writes a named field of the expression environment. The constructor keeps the text as
 * written for ToString and strips the square-bracket quoting to get the lookup name. CheckTypes
 * looks up the field, caches it together with the environment it came from and returns the field's
 * type. Evaluate, SetValue and CheckReadOnly run that lookup again when nothing is cached or a
 * different environment is passed. They then work on the cached field and wrap any failure in
 * ExpressionUndefinedException.
 */
using System;
using GaldaVel.SData.Expressions.Exceptions;
using GaldaVel;
using System.Text.RegularExpressions;

namespace GaldaVel.SData.Expressions
{
    public class FieldExpression : Expression, IFieldExpression
    {
        #region Attributes

        string _strQuotedName;
        string _strFieldName;
        IDataField _oField;
        IExpressionEnvironment _oEnvironment;
        /// <summary>
        /// Captures the contents of each bracketed segment, so "a.[b c]" becomes "a.b c", the
        /// reverse of ExpressionLibrary.QuoteIdentifier. One instance is shared by all nodes.
        /// </summary>
        static Regex _nameRegEx = new Regex(@"\[([^\]]+)\]", RegexOptions.Compiled);

        #endregion Attributes

        public FieldExpression(string name, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            _strQuotedName = name;
            // Every constructor call takes this lock on the shared instance while replacing.
            lock (_nameRegEx)
            {
                name = _nameRegEx.Replace(name, "$1");
            }
            
            _strFieldName = name;
        }

        public FieldExpression(string name)
            : this(name, 0, 0, 0, 0)
        {
        }

        #region Event Dispatchers

        public override object Evaluate(IExpressionEnvironment env)
        {
            // Environments are compared by reference, so passing a different environment object
            // forces a fresh lookup and replaces the cache.
            if (_oField == null || (_oEnvironment != env))
                CheckTypes(env);

            try
            {
                return _oField.Value;
            }
            catch (Exception e)
            {
                throw new ExpressionUndefinedException(e.Message, this);
            }
        }

        #endregion Event Dispatchers

        #region Operations

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            // Checking Contains first gives a specific message for a missing name. Any exception
            // from the indexer or Type is also reported as undefined.
            if (!env.Fields.Contains(FieldName))
                throw new ExpressionUndefinedException("The field '" + FieldName + "' does not exist.", this);

            try
            {
                _oField = env.Fields[FieldName];
                // The field and its environment are cached together, and the other methods test
                // this pair to decide whether to look up again.
                _oEnvironment = env;
                return _oField.Type;
            }
            catch (Exception e)
            {
                throw new ExpressionUndefinedException(e.Message, this);
            }
        }

        public string FieldName
        {
            get { return _strFieldName; }
        }

        #endregion Operations

        #region Implementation of ISettableExpression

        public void SetValue(object value, IExpressionEnvironment environment)
        {
            // SetValue and CheckReadOnly re-resolve when nothing is cached or when the
            // environment differs.
            if (_oField == null || (_oEnvironment != environment))
                CheckTypes(environment);

            try
            {
                // The value is converted to the field's declared type by the shared binder before
                // it is stored. A failed conversion surfaces as ExpressionUndefinedException, not
                // as a type error.
                _oField.Value = CustomBinder.Current.ChangeType(value, _oField.Type);
            }
            catch (Exception e)
            {
                throw new ExpressionUndefinedException(e.Message, this);
            }
        }

        #endregion Implementation of ISettableExpression

        #region Implementation of IAssignableExpression

        public bool CheckReadOnly(IExpressionEnvironment env)
        {
            if (_oField == null || (_oEnvironment != env))
                CheckTypes(env);

            try
            {
                return _oField.ReadOnly;
            }
            catch (Exception e)
            {
                throw new ExpressionUndefinedException(e.Message, this);
            }
        }

        #endregion Implementation of IAssignableExpression

        #region Visitation

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this))
            {
                if (ChildrenCount > 0)
                {
                    AcceptChildren(visitor, Children);
                }
            }
            visitor.OnVisited(this);
        }

        #endregion Visitation

        #region Overrides of Object

        public override string ToString()
        {
            // Returns the original text, brackets included.
            return this._strQuotedName;
        }

        #endregion Overrides of Object
    }
}
