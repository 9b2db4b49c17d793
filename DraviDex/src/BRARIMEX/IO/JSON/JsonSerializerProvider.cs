/*
 * Serves both as a JsonSerializer that is itself an ISerializer and as static helpers that run any
 * JsonSerializer against streams or strings. Serialization writes into a temporary MemoryStream
 * and then copies its bytes to the caller's stream; the string overload reuses that path and reads
 * the copy back as text. Deserialization wraps the given stream or string in a reader and hands it
 * to the serializer. The instance methods pass this to the static helpers.
 */
using System.IO;
using Newtonsoft.Json;

namespace BRARIMEX.IO.JSON
{
    public class JsonSerializerProvider : JsonSerializer, ISerializer
    {
        public JsonSerializerProvider()
        {
            // empty constructor
        }

        /// <summary>
        /// Gives ISerializer behaviour to a plain JsonSerializer that does not derive from this
        /// class.
        /// </summary>
        public static ISerializer Create(JsonSerializer serializer)
        {
            return new JsonSerializerAdapter(serializer);
        }

        public static void Serialize(JsonSerializer serializer, Stream writer, object value)
        {
            Assert.NotNull(serializer, "Serializer");
            Assert.NotNull(writer, "Writer");
            Assert.NotNull(value, "Value");

            using (var stream = new MemoryStream())
            {
                // AutoFlush pushes each write into the memory stream at once, so Length covers the
                // whole JSON before the copy.
                var streamWriter = new StreamWriter(stream) { AutoFlush = true };

                try
                {
                    serializer.Serialize(streamWriter, value);
                    // Rewind so the copy starts at the first byte written rather than at the end.
                    stream.Position = 0;

                    var data = new byte[stream.Length];
                    stream.Read(data, 0, data.Length);

                    writer.Write(data, 0, data.Length);
                    writer.Flush();
                }
                finally
                {
                    if (streamWriter != null) streamWriter.Dispose();
                }
            }
        }

        public static string Serialize(JsonSerializer serializer, object value)
        {
            using (var stream = new MemoryStream())
            {
                Serialize(serializer, stream, value);
                // The helper leaves the position at the end of the data, so rewind before reading
                // the text back.
                stream.Position = 0;

                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static object Deserialize(JsonSerializer serializer, Stream reader, System.Type objectType)
        {
            Assert.NotNull(serializer, "Serializer");

            // Disposing the StreamReader also closes the caller's stream, so that stream cannot be
            // reused after this call.
            using (var streamReader = new StreamReader(reader))
            {
                return serializer.Deserialize(streamReader, objectType);
            }
        }

        public static object Deserialize(JsonSerializer serializer, string data, System.Type objectType)
        {
            Assert.NotNull(serializer, "Serializer");

            using (var streamReader = new StringReader(data))
            {
                return serializer.Deserialize(streamReader, objectType);
            }
        }

        public void Serialize(Stream writer, object value)
        {
            Serialize(this, writer, value);
        }

        public object Deserialize(Stream reader, System.Type objectType)
        {
            return Deserialize(this, reader, objectType);
        }
    }
}
