/*
 * Checks StructuredLogData: nested data is flattened to dotted keys, and two dictionaries are
 * compared into old and new values.
 */
using System.Collections.Generic;
using GaldaVel.Diagnostics;
using Xunit;

namespace Tests.Diagnostics
{
    public class StructuredLogDataTests
    {
        [Fact]
        public void NestedDictionariesAndListsFlattenToDottedKeys()
        {
            var data = new Dictionary<string, object>
            {
                { "a", new Dictionary<string, object> { { "b", 1 } } },
                { "c", new List<object> { 5, 6 } },
            };
            var flat = StructuredLogData.FlattenStructuredData(data);
            // Dictionary keys are joined with '.', and list items take their index, as in c.0 and
            // c.1.
            Assert.Equal(new Dictionary<string, object> { { "a.b", 1 }, { "c.0", 5 }, { "c.1", 6 } }, flat);
        }

        [Fact]
        public void CompareDataListsChangedRemovedAndAddedKeys()
        {
            var diff = StructuredLogData.CompareData(
                new Dictionary<string, object> { { "name", "x" }, { "qty", 1 }, { "gone", 2 } },
                new Dictionary<string, object> { { "name", "y" }, { "qty", 1 }, { "added", 3 } });
            // A changed key gets .old and .new, a removed key gets .new null, an added key gets
            // only .new, and the unchanged qty is left out.
            Assert.Equal(
                new Dictionary<string, object> { { "name.old", "x" }, { "name.new", "y" }, { "gone.old", 2 }, { "gone.new", null }, { "added.new", 3 } },
                diff);
            // With null new data, the only entry is deleted = true.
            Assert.Equal(new Dictionary<string, object> { { "deleted", true } }, StructuredLogData.CompareData(new Dictionary<string, object> { { "a", 1 } }, null));
        }
    }
}
