/*
 * Bridges stream-based serializers and strings by going through an in-memory stream in both
 * directions.
 */
using System;
using System.IO;

namespace BRARIMEX.IO
{
    public static class SerializerExtensions
    {
        public static string Serialize(this ISerializer serializer, object value)
        {
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, value);

                // Rewinds after writing so the reader starts at the first byte; StreamReader picks
                // the encoding from a byte-order mark and otherwise reads UTF-8.
                stream.Position = 0;

                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

        public static object Deserialize(this ISerializer serializer, string data, Type objectType)
        {
            // AutoFlush pushes the written text into the stream before it is rewound, so the
            // serializer sees all of it. The writer encodes as UTF-8.
            using (var stream = new MemoryStream())
            using (var writer = new StreamWriter(stream) { AutoFlush = true })
            {
                writer.Write(data);

                stream.Position = 0;

                return serializer.Deserialize(stream, objectType);
            }
        }
    }
}
