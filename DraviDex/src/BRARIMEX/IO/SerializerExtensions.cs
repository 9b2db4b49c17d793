using System;
using System.IO;

namespace BRARIMEX.IO
{
    public static class SerializerExtensions
    {
        public static string Serialize(this ISerializer serializer, object value)
        {
            using (var mss = new MemoryStream())
            {
                serializer.Serialize(mss, value);

                // The stream is rewound before reading, or the reader would start at the end and
                // return nothing.
                mss.Position = 0;

                using (var reader = new StreamReader(mss))
                    return reader.ReadToEnd();
            }
        }

        public static object Deserialize(this ISerializer serializer, string data, Type objectType)
        {
            // AutoFlush pushes the text into the stream on each write, before it is rewound.
            using (var mss = new MemoryStream())
            using (var writer = new StreamWriter(mss) { AutoFlush = true })
            {
                writer.Write(data);

                mss.Position = 0;

                return serializer.Deserialize(mss, objectType);
            }
        }
    }
}
