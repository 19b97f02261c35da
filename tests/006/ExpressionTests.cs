/*
 * Tests the filter expression library: parsing text into typed node trees, printing trees back to
 * text, converting values to and from literal text, and evaluating trees against a field
 * environment. Parsing with an environment also checks that fields exist and that operand types
 * fit, so those errors surface at parse time. One test changes the static QuirksProcessing setting
 * and resets it, because every parse and evaluation in the process shares that setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Examples;
using GaldaVel.SData.Expressions;
using Xunit;

namespace Tests.SData
{
    public class ExpressionTests
    {
        /// <summary>
        /// Fields the evaluation tests read: Qty is the int 5, Price is 2.5, Name is "Bob" and
        /// Fragile is true.
        /// </summary>
        private static readonly ExampleEnvironment Env = new ExampleEnvironment().Set("Qty", 5).Set("Price", 2.5).Set("Name", "Bob").Set("Fragile", true);

        /// <summary>
        /// Parses with Env so that field names and types are checked, then evaluates the same tree
        /// against Env.
        /// </summary>
        private static object Eval(string text)
        {
            return ExpressionLibrary.Parse(text, Env).Evaluate(Env);
        }

        [Fact]
        public void FilterTextParsesIntoATreeThatPrintsBack()
        {
            // and binds looser than eq and gt, so the root is the and node with both comparisons
            // as its children.
            var and = Assert.IsType<AndExpression>(ExpressionLibrary.Parse("Name eq 'Bob' and Age gt 30"));
            var eq = Assert.IsType<EqualsExpression>(and.Lhs);
            Assert.Equal("Name", Assert.IsType<FieldExpression>(eq.Lhs).FieldName);
            Assert.Equal("Bob", Assert.IsType<StringLiteralExpression>(eq.Rhs).Value);
            var gt = Assert.IsType<GreaterThanExpression>(and.Rhs);
            Assert.Equal(30, Assert.IsType<NumericLiteralExpression>(gt.Rhs).Value);
            // Printing must reproduce the input exactly, including keywords, quotes and spacing.
            Assert.Equal("Name eq 'Bob' and Age gt 30", and.ToString());
        }

        [Fact]
        public void KeywordsListsCallsAndQuotedNames()
        {
            // Keywords are matched without regard to case.
            Assert.IsType<EqualsExpression>(ExpressionLibrary.Parse("NAME EQ 'x'"));
            // Comma and semicolon both separate items, and the empty item between the two commas
            // is dropped, leaving a, b and c.
            Assert.Equal(3, ExpressionLibrary.ParseMultiple("a,,b;c").Length);
            Assert.Equal(2, Assert.IsType<NotInExpression>(ExpressionLibrary.Parse("x not in (1, 2)")).List.Count);
            var call = Assert.IsType<FunctionAccessExpression>(ExpressionLibrary.Parse("f()"));
            Assert.Equal(0, call.ChildrenCount);
            // Brackets quote a name part that holds a space; the stored field name drops the
            // brackets and keeps the dotted path.
            var field = (FieldExpression)((EqualsExpression)ExpressionLibrary.Parse("a.[my field] eq 1")).Lhs;
            Assert.Equal("a.my field", field.FieldName);
            Assert.IsType<NotLikeExpression>(ExpressionLibrary.Parse("Name not like 'b%'"));
            Assert.IsType<BetweenExpression>(ExpressionLibrary.Parse("Qty between 1 and 5"));
            // and binds tighter than or, so "b and c" becomes the right side of the or.
            Assert.IsType<AndExpression>(Assert.IsType<OrExpression>(ExpressionLibrary.Parse("a or b and c")).Rhs);
            // mul binds tighter than +, and both bind tighter than gt, so the comparison's left
            // side is the sum.
            Assert.IsType<PlusExpression>(Assert.IsType<GreaterThanExpression>(ExpressionLibrary.Parse("a + b mul c gt d")).Lhs);
        }

        [Theory]
        [InlineData("Name eq", 1, 8)]
        [InlineData("a = 1", 1, 3)]
        [InlineData("a b", 1, 3)]
        [InlineData("a eq\n  'open", 2, 3)]
        [InlineData("@x@", 0, 0)]
        [InlineData("a, b", -1, -1)]
        public void SyntaxErrorsSayWhere(string text, int line, int column)
        {
            var e = Assert.Throws<ExpressionSyntaxException>(() => ExpressionLibrary.Parse(text));
            Assert.Equal(new[] { line, column }, new[] { e.Line, e.Column });
        }

        [Fact]
        public void ValuesAndNamesBecomeText()
        {
            // Single quotes inside a string are doubled, and so are backslashes; GetLiteralValue
            // further down undoes both.
            Assert.Equal("'it''s'", ExpressionLibrary.GetLiteralExpression("it's"));
            Assert.Equal(@"'a\\b'", ExpressionLibrary.GetLiteralExpression(@"a\b"));
            // A whole-valued double still prints with .0, while GetLiteralValue reads a bare "3"
            // as an int.
            Assert.Equal("3.0", ExpressionLibrary.GetLiteralExpression(3.0));
            // Dates are written between @ signs in ISO form, time included.
            Assert.Equal("@2020-03-01T14:05:00@", ExpressionLibrary.GetLiteralExpression(new DateTime(2020, 3, 1, 14, 5, 0)));
            Assert.Equal("True", ExpressionLibrary.GetLiteralExpression(true));
            Assert.Equal("null", ExpressionLibrary.GetLiteralExpression((object)null));
            Assert.Equal("a.[my field]", ExpressionLibrary.QuoteIdentifier("a.my field"));
            Assert.Equal("it's", ExpressionLibrary.GetLiteralValue("'it''s'"));
            Assert.Equal(@"a\b", ExpressionLibrary.GetLiteralValue(@"'a\\b'"));
            Assert.Equal(3, ExpressionLibrary.GetLiteralValue("3"));
            Assert.Equal(3.5, ExpressionLibrary.GetLiteralValue("3.5"));
            // Text that is not a literal, such as a bare name, gives null rather than an
            // exception.
            Assert.Null(ExpressionLibrary.GetLiteralValue("a"));
            // Boolean literals are read without regard to case.
            Assert.Equal(true, ExpressionLibrary.GetLiteralValue("TRUE"));
        }

        [Fact]
        public void TreesEvaluateAgainstTheCallersFields()
        {
            // 5 mul 2.5 is 12.5, which is greater than 10.
            Assert.Equal(true, Eval("Qty mul Price gt 10"));
            // This passes only if the sum compares equal to 0.3, which plain double addition would
            // not give.
            Assert.Equal(true, Eval("0.1 + 0.2 eq 0.3"));
            Assert.Equal("foobar", Eval("'foo' + 'bar'"));
            // Adding a number to a date adds days: 1 March plus 1 is 2 March.
            Assert.Equal(new DateTime(2020, 3, 2), Eval("@2020-03-01@ + 1"));
            Assert.Equal(true, Eval("Name like 'b%'"));
            Assert.Equal(true, Eval("Qty in (1, 5)"));
            // Qty gt 3 is true, so its negation is false.
            Assert.Equal(false, Eval("not (Qty gt 3)"));
            // 5 - 1 ge 4 and 5 ne 4 are both true, so the or is true whatever its right side
            // gives.
            Assert.Equal(true, Eval("Qty - 1 ge 4 and Qty ne 4 or Qty lt 0"));
            Assert.Equal(-5, Eval("-Qty"));
            // Both operands are ints, so div truncates: 7 div 3 is 2.
            Assert.Equal(2, Eval("7 div 3"));
            // 5 + 1 is 6, and minus 2.5 that gives 3.5.
            Assert.Equal(3.5, Eval("Qty + 1 - Price"));
            Assert.Equal(true, Eval("Fragile eq true"));
            Assert.Equal(false, Eval("Fragile ne true"));
        }

        [Fact]
        public void DivisionByZeroThrowsUnlessTheQuirkIsSet()
        {
            Assert.Throws<DivideByZeroException>(() => Eval("7 div 0"));
            // The setting is static, so the finally block puts it back to None; without that,
            // later tests would get zero instead of an exception.
            ExpressionLibrary.QuirksProcessing = QuirksProcessing.DivByZeroIsZero;
            try
            {
                Assert.Equal(0, Eval("7 div 0"));
            }
            finally
            {
                ExpressionLibrary.QuirksProcessing = QuirksProcessing.None;
            }
        }

        [Fact]
        public void ChoicesWidenIntToDecimalAndRefuseADate()
        {
            // The condition is true, so the int branch is chosen, yet the result is 1m: the int
            // and decimal branch types are widened to decimal.
            Assert.Equal(1m, new TrinaryExpression(new LiteralExpression(true), new LiteralExpression(1), new LiteralExpression(2.5m), 0, 0, 0, 0).Evaluate(Env));
            // A decimal and a date have no common type, so CheckTypes refuses the expression
            // before any evaluation.
            Assert.Throws<ExpressionTypeException>(() => new TrinaryExpression(new LiteralExpression(true), new LiteralExpression(1m), new LiteralExpression(DateTime.Now), 0, 0, 0, 0).CheckTypes(Env));
        }

        [Fact]
        public void UnknownFieldsAndMismatchedTypesAreRefused()
        {
            // Parsing with Env rejects a field that Env does not define, with exactly this
            // message.
            var undefined = Assert.Throws<ExpressionUndefinedException>(() => ExpressionLibrary.Parse("Missing gt 1", Env));
            Assert.Equal("The field 'Missing' does not exist.", undefined.Message);
            // Multiplying a string, or using an int as an operand of and, fails the type check
            // during parsing.
            Assert.Throws<ExpressionTypeException>(() => ExpressionLibrary.Parse("'a' mul 2", Env));
            Assert.Throws<ExpressionTypeException>(() => ExpressionLibrary.Parse("Qty and true", Env));
        }

        [Theory]
        [InlineData("(a eq 1 or b eq 2) and c eq 3")]
        [InlineData("not (a eq 1)")]
        [InlineData("a like 'x%' and b not like 'y'")]
        [InlineData("a in (1, 2) or b not in ('x')")]
        [InlineData("a between 1 and 2")]
        [InlineData("a lt 1 or a le 2 or a ge 3 or a ne 4")]
        [InlineData("Total div 4 gt Qty mod 3")]
        public void PrintedTreesParseBackToTheSameText(string text)
        {
            // Each text is already in the printer's form, so parsing and printing must give it
            // back unchanged.
            Assert.Equal(text, ExpressionLibrary.Parse(text).ToString());
        }
    }
}
