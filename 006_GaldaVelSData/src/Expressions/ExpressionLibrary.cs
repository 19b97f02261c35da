/*
 * Gives static entry points that turn expression text into expression trees and turn values back
 * into literal text. Parsing sends the text through a lexer, then a parser that builds an AST of
 * LocationAST nodes, then a tree parser that yields the IExpression array. Each thread keeps its
 * own instance of all three and resets it on later calls instead of creating a new one. The
 * overloads that take an environment also type-check every parsed expression. The quirks flags are
 * per thread too, so a setting read by operators such as division applies only on the thread that
 * set it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

using GaldaVel.Diagnostics;

using antlr;
using GaldaVel;

namespace GaldaVel.SData.Expressions
{
    public static class ExpressionLibrary
    {
        #region Attributes

        /// <summary>
        /// ThreadStatic fields start null on every thread, so each is created on first use in that
        /// thread and is never shared between threads.
        /// </summary>
        [ThreadStatic]
        static ExpressionsLexer _oLexer;
        [ThreadStatic]
        static ExpressionsParser _oParser;
        [ThreadStatic]
        static ExpressionsTreeParser _oTreeParser;

        /// <summary>
        /// Starts at the enum's default value on each new thread, whatever another thread has set.
        /// </summary>
        [ThreadStatic]
        static QuirksProcessing _eQuirks;

        #endregion

        public static QuirksProcessing QuirksProcessing
        {
            get
            {                
                return _eQuirks;
            }
            set
            {
                _eQuirks = value;
            }
        }

        public static IExpression[] ParseMultiple(string exp)
        {
            using (TextReader reader = new StringReader(exp))
            {
                // Later calls on the same thread reset the existing lexer to read the new text.
                if (_oLexer == null)
                    _oLexer = new ExpressionsLexer(reader);
                else
                    _oLexer.resetState(reader);

                if (_oParser == null)
                {
                    _oParser = new ExpressionsParser(_oLexer);
                    // Set once when the parser is created and kept through later resetState calls.
                    _oParser.setASTNodeClass(typeof(LocationAST).FullName);
                }
                else
                    _oParser.resetState();

                try
                {
                    // The whole text is parsed by the expr rule, and the resulting AST goes to the
                    // tree parser.
                    _oParser.expr();

                    if (_oTreeParser == null)
                        _oTreeParser = new ExpressionsTreeParser();
                    return _oTreeParser.expressions(_oParser.getAST());
                }
                catch (RecognitionException e)
                {
                    // Grammar errors keep their line and column. Any other failure is reported at
                    // 0, 0.
                    throw new ExpressionSyntaxException(e.Message, e.getLine(), e.getColumn());
                }
                catch (Exception e)
                {
                    throw new ExpressionSyntaxException(e.Message, 0, 0);
                }
            }
        }

        public static IExpression Parse(string exp)
        {
            IExpression[] exps = ParseMultiple(exp);
            // Exactly one expression is required. For example, text holding two expressions throws
            // "String contained 2 expressions." with position -1, -1.
            if (exps == null)
                throw new ExpressionSyntaxException("String did not contain any expressions.", -1, -1);
            if (exps.Length != 1)
                throw new ExpressionSyntaxException("String contained " + exps.Length.ToString() + " expressions.", -1, -1);

            return exps[0];
        }

        public static IExpression[] ParseMultiple(string exp, IExpressionEnvironment env)
        {
            IExpression[] exps = ParseMultiple(exp);
            // A null result is returned unchecked. Otherwise each expression is checked in order,
            // and the first failure throws.
            if (exps != null)
                foreach (IExpression expression in exps)
                    expression.CheckTypes(env);
            return exps;
        }

        public static IExpression Parse(string exp, IExpressionEnvironment env)
        {
            IExpression expression = Parse(exp);
            if (expression != null)
                expression.CheckTypes(env);
            return expression;
        }

        /// <summary>
        /// A name part containing any of these characters is wrapped in square brackets.
        /// </summary>
        private static readonly char[] QUOTE_CHARS = { ' ', '\t', '\r', '\n', '/', '-', '[' };

        public static string GetLiteralExpression(object value)
        {
            if (value == null)
                return "null";

            Type type = value.GetType();
            // Types are matched exactly, so a value such as a byte or an enum falls through to the
            // exception. Integer types use invariant formatting, float and decimal are widened to
            // double, and a Guid is written as a quoted string.
            if (type == typeof(string))
                return GetLiteralExpression((string)value);
            else if (type == typeof(int) || type == typeof(uint) || type == typeof(short) || type == typeof(ushort) || type == typeof(long) || type == typeof(ulong))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            else if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
                return GetLiteralExpression(Convert.ToDouble(value));
            else if (type == typeof(DateTime))
                return GetLiteralExpression((DateTime)value);
            else if (type == typeof(bool))
                return GetLiteralExpression((bool)value);
            else if (type == typeof(Guid))
                return GetLiteralExpression(((Guid)value).ToString());
            throw new ArgumentOutOfRangeException("value", "Value was not an allowed literal type");
        }

        public static string GetLiteralExpression(string value)
        {
            // Backslashes and single quotes are doubled inside single quotes: it's becomes
            // 'it''s'.
            return "'" + value.Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        public static string GetLiteralExpression(int value)
        {
            return value.ToString();
        }

        public static string GetLiteralExpression(double value)
        {
            // Always writes at least one decimal digit in invariant culture: 5 gives "5.0" and
            // 0.25 gives "0.25".
            return value.ToString("0.0################", CultureInfo.InvariantCulture);
        }

        public static string GetLiteralExpression(DateTime value)
        {
            // Writes the sortable "s" format with no zone suffix, wrapped in the same @ characters
            // that DateTimeLiteralExpression strips.
            return "@" + value.ToString("s", CultureInfo.InvariantCulture) + "@";
        }

        public static string GetLiteralExpression(bool value)
        {
            // Gives "True" or "False".
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static object GetLiteralValue(string expression)
        {
            // Text that parses to something other than a literal returns null. Syntax errors still
            // throw from Parse.
            ILiteralExpression literal = Parse(expression) as ILiteralExpression;
            if (literal == null)
                return null;
            return literal.Value;
        }

        public static string QuoteIdentifier(string name)
        {
            // A name with no special characters anywhere is returned unchanged.
            if (name.IndexOfAny(QUOTE_CHARS) == -1)
                return name;
            StringBuilder sb = new StringBuilder();
            // The flag is false until the first part is written, so a dot goes before every later
            // part.
            bool first = false;
            // Each dot-separated part is quoted separately: "a.b c" becomes "a.[b c]". Because '['
            // is in the set, a part already holding brackets gets wrapped again.
            foreach (string part in name.Split('.'))
            {
                if (first)
                    sb.Append('.');
                else
                    first = true;
                if (part.IndexOfAny(QUOTE_CHARS) == -1)
                    sb.Append(part);
                else
                    sb.AppendFormat("[{0}]", part);
            }
            return sb.ToString();
        }
    }
}
