/*
 * Reads, replaces and lists the properties of a Newtonsoft JObject for the schema layer. A target
 * that is not a JObject reads as absent and lists no names; SetValue requires a JObject.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GaldaVel.SData
{
    public class JObjectPropertyAccessor : SData.Schemas.IResourcePropertyAccessor
    {
        public bool TryGetValue(object target, string name, Type expectedType, out object value)
        {
            JToken token;
            if (!(target is JObject) || !((JObject)target).TryGetValue(name, out token))
            {
                value = null;
                return false;
            }

            // A property holding JSON null gives a null value but still returns true, which sets
            // it apart from an absent property.
            if (token is JValue && ((JValue)token).Value == null)
            {
                value = null;
            }
            else if (expectedType == null)
            {
                // With no expected type, the raw JToken is returned without conversion.
                value = token;
            }
            else
            {
                value = token.ToObject(expectedType);
            }

            return true;
        }

        public void SetValue(object target, string name, object value)
        {
            JObject obj = (JObject)target;
            JToken token = obj.GetValue(name);

            if (token == null)
            {
                // Only existing properties can be set; a missing one throws instead of being
                // added.
                throw new ArgumentNullException("name");
            }

            // A null value becomes an explicit JSON null token, so the property stays present.
            token.Replace(value == null ? new JValue((object)null) : JToken.FromObject(value));
        }

        public string[] GetPropertyNames(object target)
        {
            List<string> names = new List<string>();

            if (target is JObject)
            {
                foreach (JProperty prop in ((JObject)target).Properties())
                {
                    names.Add(prop.Name);
                }
            }

            return names.ToArray();
        }
    }
}
