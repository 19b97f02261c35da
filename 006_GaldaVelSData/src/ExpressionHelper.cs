using System;
using System.Net;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Helpers over <see cref="ExpressionLibrary"/> for SData requests.
    /// </summary>
    public static class ExpressionHelper
    {
        /// <summary>
        /// Parses the text of a <c>where</c> option into one expression tree; text that does not parse is a bad
        /// request.
        /// </summary>
        public static IExpression Parse(string where)
        {
            try
            {
                return ExpressionLibrary.Parse(where);
            }
            catch (Exception)
            {
                throw new DiagnosesException(Severity.Error, String.Format(Resources.ErrorParseExpression, where), DiagnosisCode.BadWhereSyntax, null, null, null, HttpStatusCode.BadRequest);
            }
        }
    }
}
