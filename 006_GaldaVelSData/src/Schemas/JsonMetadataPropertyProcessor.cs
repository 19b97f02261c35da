/*
 * Builds the property list of one object type from its $properties dictionary. Each entry becomes
 * a property paired with a type built from the same dictionary. Properties that carry $inverse are
 * queued on the shared contract processor for later resolution. Building a type or a property here
 * can also register types and references with that processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaVel.SData.Schemas
{
    public class JsonMetadataPropertyProcessor
    {
        private JsonMetadataContractProcessor _contractProcessor; 
        private List<JsonMetadataPropertyMetadata> _propertylist = new List<JsonMetadataPropertyMetadata>();
        
        
        public JsonMetadataPropertyProcessor( 
                                                        JsonMetadataContractProcessor contractProcessor,
                                                        Dictionary<string,object> properties)
        {
            _contractProcessor = contractProcessor;

            // Only the values are used, and each must be a dictionary. The outer key does not
            // become the name; the name comes from $title inside the value.
            foreach (KeyValuePair<string, object> keypair in properties)
            {
                Dictionary<string, object> property = (Dictionary<string, object>)keypair.Value;
                JsonMetadataTypeMetadata type = new JsonMetadataTypeMetadata(_contractProcessor,false,property,false);

                JsonMetadataPropertyMetadata prop = new JsonMetadataPropertyMetadata(_contractProcessor, type, property);
                _propertylist.Add(prop);
            }

            // separate inverse processing in case a "forward" reference is included
            // for instance, travel from property to a parent property, and look parent property not yet instanced
            foreach (JsonMetadataPropertyMetadata prop in _propertylist)
            {
                if ( ! string.IsNullOrEmpty(prop.InverseName))
                    _contractProcessor.AddInverse(prop);
            }
        }

        /// <summary>
        /// Returns a new array on each call, so callers cannot change the stored list.
        /// </summary>
        public PropertyMetadata[] GetProperties()
        {
            return _propertylist.ToArray<PropertyMetadata>();
        }

        /// <summary>
        /// A linear search with an exact, case-sensitive match. The first match wins, and null is
        /// returned when no property has that name.
        /// </summary>
        public PropertyMetadata GetProperty(string name)
        {
            PropertyMetadata property = null;

            foreach (JsonMetadataPropertyMetadata prop in _propertylist)
            {
                if (prop.Name.Equals(name))
                {
                    property = prop;
                    break;
                }
            }

            return property;
        }

    }
}
