/*
 * Converts objects to and from XML and JSON over streams or strings, and adds ToJson, FromJson,
 * ToXml and FromXml extension methods. The stream methods pick a serializer from the MediaType:
 * XML goes through an XmlSerializer and JSON through SDataJsonSerializer. String inputs are first
 * encoded as UTF-8 into a memory stream. The JSON extension methods use JsonConvert with one
 * shared settings object. ToXml runs the stream Serialize into a memory buffer and reads the
 * result back as text.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using GaldaVel.IO;
using GaldaVel.SData.Schemas;
using GaldaVel.SData.SchemaProcessor;

namespace GaldaVel.SData
{
    public static class MediaSerializer
    {
        /// <summary>
        /// Lists only JSON and Xml, although Deserialize also accepts Atom.
        /// </summary>
        public static MediaType[] SupportedMediaTypes = new MediaType[] { MediaType.JSON, MediaType.Xml };

        public static object Deserialize(Stream stream, Type objectType, MediaType mediaType)
        {
            switch (mediaType)
            {
                // Atom is read through the same XmlSerializer path as Xml. Serialize has no Atom
                // case and throws NotSupportedException for it.
                case MediaType.Atom:
                case MediaType.Xml:
                    return XmlDeserialize(stream, objectType);

                case MediaType.JSON:
                    return SDataJsonSerializer.Deserialize(stream, objectType);

                default:
                    throw new NotSupportedException();
            }
        }

        public static T Deserialize<T>(Stream stream, MediaType mediaType)
        {
            return (T)Deserialize(stream, typeof(T), mediaType);
        }

        public static object Deserialize(string text, Type objectType, MediaType mediaType)
        {
            // The temporary UTF-8 stream is disposed once the stream overload returns.
            using (Stream stream = GetStream(text))
            {
                return Deserialize(stream, objectType, mediaType);
            }
        }

        public static T Deserialize<T>(string text, MediaType mediaType)
        {
            return (T)Deserialize(text, typeof(T), mediaType);
        }

        public static void Serialize(Stream stream, object value, MediaType mediaType)
        {
            Serialize(stream, value, mediaType, null);
        }

        public static void Serialize(Stream stream, object value, MediaType mediaType, SDataUriQuery.InclusionNode inclusionTree)
        {
            switch (mediaType)
            {
                case MediaType.Xml:
                    XmlSerialize(stream, value, inclusionTree);
                    break;

                case MediaType.JSON:
                    SDataJsonSerializer.Serialize(stream, value, inclusionTree); 
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Created once when the class initializes, then shared by every ToJson and FromJson call.
        /// </summary>
        private static JsonSerializerSettings DefaultSettings = SDataJsonSerializer
            .SDataJsonContractResolver
            .
            JSonDefaults
            .CreateDefaultSettings();

        public static string ToJson(this object value, bool indented = false)
        {
            // Serializes against the runtime type, so a null value throws NullReferenceException
            // from GetType.
            return JsonConvert.SerializeObject(value, value.GetType(), indented ? Formatting.Indented : Formatting.None, DefaultSettings);
        }

        public static string ToJson<T>(this T value, bool indented = false)
        {
            // Passes the static type T instead of the runtime type.
            return JsonConvert.SerializeObject(value, typeof(T), indented ? Formatting.Indented : Formatting.None, DefaultSettings);
        }

        public static object FromJson(this string value)
        {
            return JsonConvert.DeserializeObject(value, DefaultSettings);
        }

        public static T FromJson<T>(this string value)
        {
            return JsonConvert.DeserializeObject<T>(value, DefaultSettings);
        }

        public static object XmlDeserialize(Stream stream, Type objectType)
        {
            // A new XmlSerializer is constructed on every call for the requested type.
            XmlSerializer serializer = new XmlSerializer(objectType);

            using (StreamReader reader = new StreamReader(new LeaveOpenStream(stream)))
            {
                return serializer.Deserialize(reader);
            }
        }

        public static void XmlSerialize(Stream stream, object value, SDataUriQuery.InclusionNode inclusionTree)
        {
            // The serializer is built for the value's runtime type, so a null value throws here.
            XmlSerializer serializer = new XmlSerializer(value.GetType());

            using (StreamWriter writer = new StreamWriter(new LeaveOpenStream(stream)))
            {
                serializer.Serialize(writer, value);
            }
        }

        public static string ToXml(this object value)
        {
            string text = String.Empty;

            MemoryStream stream = new MemoryStream();
            try
            {
                Serialize(stream, value, MediaType.Xml);
                // Rewinds the buffer so the reader starts at the first byte written.
                stream.Position = 0;

                using (StreamReader sr = new StreamReader(stream))
                {
                    // The reader now owns the memory stream and disposes it. Setting the local to
                    // null keeps the finally block from disposing it a second time, while a
                    // failure before this point still has it disposed there.
                    stream = null;
                    text = sr.ReadToEnd();
                }
            }
            finally
            {
                stream?.Dispose();
            }

            return text;
        }

        public static T FromXml<T>(this string value)
        {
            return Deserialize<T>(value, MediaType.Xml);
        }

        private static Stream GetStream(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }
    }
}
