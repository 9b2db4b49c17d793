/*
 * Wraps an existing JsonSerializer behind ISerializer, forwarding both calls to the static stream
 * helpers of JsonSerializerProvider with the wrapped instance.
 */
using System.IO;
using Newtonsoft.Json;

namespace BRARIMEX.IO.JSON
{
    internal class JsonSerializerAdapter : ISerializer
    {
        private readonly JsonSerializer mSerializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonSerializerAdapter"/> class.
        /// </summary>
        public JsonSerializerAdapter(JsonSerializer serializer)
        {
            // No null check here; a null serializer is caught only later, when the provider
            // helpers assert on it.
            mSerializer = serializer;
        }

        public void Serialize(Stream writer, object value)
        {
            JsonSerializerProvider.Serialize(mSerializer, writer, value);
        }

        public object Deserialize(Stream reader, System.Type objectType)
        {
            return JsonSerializerProvider.Deserialize(mSerializer, reader, objectType);
        }
    }
}
