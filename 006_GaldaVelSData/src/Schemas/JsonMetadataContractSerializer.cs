using System.Collections.Generic;

namespace GaldaVel.SData.Schemas
{
    /// <summary>
    /// Wraps deserialization of the document into a dictionary of strings, lists and nested
    /// dictionaries.
    /// </summary>
    public class JsonMetadataContractSerializer
    {
        public Dictionary<string, object> _metadata;
        /// <summary>
        /// sets up a JSON metadata document that is a dictionary of possible
        /// lists, strings, and string/object dictionaries
        /// </summary>
        /// <param name="jsonDocument"></param>
        public JsonMetadataContractSerializer(string jsonDocument)
        {
            _metadata = MediaSerializer.Deserialize<Dictionary<string, object>>(jsonDocument, MediaType.JSON);
        }

        public Dictionary<string, object> Metadata 
        {
            get
            {
                return _metadata;
            }
        }

    }
}
