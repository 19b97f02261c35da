/*
 * Converts an object to JSON bytes and back with Newtonsoft.Json, using the default UTF-8 encoding
 * of the stream writer and reader in both directions.
 */
namespace GaldaVel.Serialization.JSon
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using Newtonsoft.Json;

    public static class JSonSerializer
    {
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static byte[] ToBytes(object component)
        {
            using (var outputStream = new MemoryStream())
            {
                var serializer = new JsonSerializer();
                // Disposing the writer flushes the JSON into the memory stream before ToArray
                // runs; ToArray still works after the writer has also closed the stream.
                using (var writer = new StreamWriter(outputStream))
                {
                    serializer.Serialize(writer, component);
                }

                return outputStream.ToArray();
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static TComponent FromBytes<TComponent>(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                var serializer = new JsonSerializer();
                using (var reader = new StreamReader(stream))
                {
                    // The deserialized object is cast to TComponent, so the requested type decides
                    // both how the JSON is read and what the caller receives.
                    return (TComponent)serializer.Deserialize(reader, typeof(TComponent));
                }
            }
        }
    }
}
