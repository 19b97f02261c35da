/*
 * Exercises small framework helpers: JSON byte serialization, enum descriptions, unwrapping nested
 * exceptions, case-insensitive member lookup and the case-insensitive Attributes bag.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using GaldaVel;
using GaldaVel.Extensions;
using GaldaVel.Reflection;
using GaldaVel.Runtime;
using GaldaVel.Serialization.JSon;
using Xunit;

namespace Tests.Framework
{
    public enum Mood
    {
        [Description("Nice")]
        Good,
        Bad,
    }

    public class Point
    {
        /// <summary>
        /// The lower-case name lets the JSON check match the property name exactly as written.
        /// </summary>
        public int a { get; set; }

        public string Name { get; set; }
    }

    public class HelperTests
    {
        [Fact]
        public void JsonBytesRoundTrip()
        {
            var bytes = JSonSerializer.ToBytes(new Point { a = 1 });
            Assert.StartsWith("{\"a\":1", Encoding.UTF8.GetString(bytes));
            Assert.Equal(1, JSonSerializer.FromBytes<Point>(bytes).a);
        }

        [Fact]
        public void DescriptionsExceptionsMembersAndAttributes()
        {
            Assert.Equal("Nice", Mood.Good.ToDescription());
            var io = new IOException("disk");
            // Unwrapping passes through both the aggregate and the invocation wrapper to reach the
            // original IOException.
            Assert.Same(io, new AggregateException(new TargetInvocationException(io)).GetUnderlyingException());
            // Member lookup ignores case, and an unknown name throws MissingFieldException rather
            // than returning null.
            Assert.Equal("Name", ReflectionHelpers.GetMemberWorker(typeof(Point), "NAME", null).Name);
            Assert.Throws<MissingFieldException>(() => ReflectionHelpers.GetMemberWorker(typeof(Point), "missing", null));

            var attributes = new Attributes();
            // A key set with one casing is found with another.
            attributes["Name"] = 1;
            Assert.Equal(1, attributes["NAME"]);
        }
    }
}
