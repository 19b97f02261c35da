/*
 * Checks StreamValidator's null and writability rules, the type-name check in ValidationBlock and
 * the attribute that builds a StreamValidator.
 */
using System.Collections.Generic;
using System.IO;
using GaldaVel.Diagnostics;
using Xunit;

namespace Tests.Diagnostics
{
    public class StreamValidatorTests
    {
        [Fact]
        public void NullStreamsAreRejectedUnlessAllowed()
        {
            // A null stream yields one result unless AllowNull is set.
            Assert.Equal(1, new StreamValidator(null, "tag").Validate(null).Count);
            // AllowNull makes null valid even when Writable is also asked.
            Assert.True(new StreamValidator(null, "tag") { AllowNull = true, Writable = true }.Validate(null).IsValid);
        }

        [Fact]
        public void ReadOnlyStreamsFailOnlyWhenWritableIsAsked()
        {
            // The false argument makes the MemoryStream read-only.
            using (var stream = new MemoryStream(new byte[1], false))
            {
                Assert.True(new StreamValidator(null, null).Validate(stream).IsValid);
                // A read-only stream fails only once Writable is set, with one result.
                Assert.Equal(1, new StreamValidator(null, null) { Writable = true }.Validate(stream).Count);
            }
        }

        [Fact]
        public void GenericTypeNamesReadAsAssemblyQualifiedNames()
        {
            var validation = new ValidationBlock();
            // Both the assembly-qualified name of a generic type and the full name with no
            // assembly part are accepted.
            Assert.True(validation.IsAssemblyQualifiedName("t", typeof(List<int>).AssemblyQualifiedName, false));
            Assert.True(validation.IsAssemblyQualifiedName("t", typeof(Dictionary<string, int>).FullName, false));
            // A name with spaces is refused, and only this refusal adds to Results.
            Assert.False(validation.IsAssemblyQualifiedName("t", "Not A Type, mscorlib", false));
            Assert.Single(validation.Results);
        }

        [Fact]
        public void TheAttributeMakesAValidatorWithItsSettings()
        {
            // The attribute copies Writable into the validator it creates, while AllowNull keeps
            // its default of false.
            var validator = (StreamValidator)new StreamValidatorAttribute { Writable = true }.CreateValidator(typeof(Stream));
            Assert.True(validator.Writable);
            Assert.False(validator.AllowNull);
        }
    }
}
