/*
 * Turns parsed filter trees into LINQ predicates over Person and walks trees with a visitor.
 * Filter parses the text, converts it against the Person type and wraps the body in a lambda over
 * the converter's own parameter. It then runs the lambda on the two-person sample and returns
 * matching names in input order. The tests cover numeric widening, nullable and enum properties,
 * nodes with no LINQ form, and the node order a visitor sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.SData;
using GaldaVel.SData.Expressions;
using GaldaVel.SData.Linq;
using Xunit;

namespace Tests.SData
{
    public class Person
    {
        public string Name { get; set; }

        public int Age { get; set; }

        public decimal Balance { get; set; }

        public int? Rank { get; set; }

        public DayOfWeek? Day { get; set; }

        public DayOfWeek Start { get; set; }
    }

    public class LinqAndVisitorTests
    {
        /// <summary>
        /// Bob is 30 with balance 12.5, rank 1, day Monday and start left at the enum default,
        /// Sunday. Ann is 40 with balance 20, no rank or day, and start Friday.
        /// </summary>
        private static readonly Person[] People = { new Person { Name = "Bob", Age = 30, Balance = 12.5m, Rank = 1, Day = DayOfWeek.Monday }, new Person { Name = "Ann", Age = 40, Balance = 20m, Start = DayOfWeek.Friday } };

        private static string[] Filter(string text)
        {
            var converter = new LinqExpressionConverter();
            var body = converter.Convert(ExpressionLibrary.Parse(text), typeof(Person));
            // The lambda must use converter.ParamExpression, the parameter the converted body
            // refers to; a new parameter would leave the body's references unbound.
            var predicate = System.Linq.Expressions.Expression.Lambda<Func<Person, bool>>(body, converter.ParamExpression);
            return People.AsQueryable().Where(predicate).Select(p => p.Name).ToArray();
        }

        [Fact]
        public void TreesBecomeLinqPredicates()
        {
            Assert.Equal(new[] { "Ann" }, Filter("Age gt 30"));
            // like matches here without regard to case, since 'bo%' matches Bob.
            Assert.Equal(new[] { "Bob" }, Filter("Name like 'bo%'"));
            Assert.Equal(new[] { "Bob" }, Filter("Age in (30, 31)"));
            Assert.Equal(new[] { "Bob" }, Filter("Age le 30 and Name ne 'Ann'"));
        }

        [Fact]
        public void NumbersMeetPropertiesOfOtherNumericTypes()
        {
            // Constants are converted to the property's numeric type: 10 is compared with a
            // decimal, and 30.5 with an int, which Bob's 30 is below and Ann's 40 is not.
            Assert.Equal(new[] { "Bob", "Ann" }, Filter("Balance gt 10"));
            Assert.Equal(new[] { "Bob" }, Filter("Balance le 12.5"));
            Assert.Equal(new[] { "Bob" }, Filter("Age lt 30.5"));
        }

        [Fact]
        public void NullableAndEnumPropertiesTakeConstantsAndListsInTheirOwnType()
        {
            // Constants take the property's own type. The string '1' matches the nullable int rank
            // 1, and both 'monday' and 1 match DayOfWeek.Monday. A list may mix names and numbers:
            // 'Friday' matches Ann, and 6, which is Saturday, matches no one.
            Assert.Equal(new[] { "Bob" }, Filter("Rank eq '1'"));
            Assert.Equal(new[] { "Bob" }, Filter("Day eq 'monday'"));
            Assert.Equal(new[] { "Bob" }, Filter("Day eq 1"));
            Assert.Equal(new[] { "Bob" }, Filter("Rank in (1, 2)"));
            Assert.Equal(new[] { "Ann" }, Filter("Start in ('Friday', 6)"));
        }

        [Fact]
        public void NodesWithoutALinqFormAreRefused()
        {
            // between, not like and not in have no conversion and throw NotSupportedException,
            // whereas a sort node is refused with ArgumentException.
            Assert.Throws<NotSupportedException>(() => Filter("Age between 1 and 50"));
            Assert.Throws<NotSupportedException>(() => Filter("Name not like 'b%'"));
            Assert.Throws<NotSupportedException>(() => Filter("Age not in (1)"));
            var sort = new SortExpression(new FieldExpression("Age"), true, 0, 0, 0, 0);
            Assert.Throws<ArgumentException>(() => new LinqExpressionConverter().Convert(sort, typeof(Person)));
        }

        /// <summary>
        /// Counts every node in the pre and post hooks and records field names in visiting order;
        /// returning true lets the walk go on into children.
        /// </summary>
        private class FieldLister : ExpressionVisitor
        {
            public readonly List<string> Fields = new List<string>();
            public int Pre;
            public int Post;

            public override bool OnPreVisiting(GaldaVel.SData.Expressions.Expression node) { Pre++; return true; }

            public override void OnPostVisited(GaldaVel.SData.Expressions.Expression node) { Post++; }

            public override bool OnVisiting(FieldExpression node)
            {
                Fields.Add(node.FieldName);
                return true;
            }
        }

        [Fact]
        public void VisitorsWalkEveryNodeInOrder()
        {
            var tree = ExpressionLibrary.Parse("a eq 1 and b.c gt 2");
            var lister = new FieldLister();
            ((GaldaVel.SData.Expressions.Expression)tree).Accept(lister);
            Assert.Equal(new[] { "a", "b.c" }, lister.Fields.ToArray());
            // The tree has seven nodes: and, eq, a, 1, gt, b.c and 2, each seen once before and
            // once after its children.
            Assert.Equal(7, lister.Pre);
            Assert.Equal(7, lister.Post);
            // GetFieldNames gives the same fields in the same order as the visitor.
            Assert.Equal(new[] { "a", "b.c" }, ISDataQueryExtensions.GetFieldNames(tree).ToArray());
        }
    }
}
