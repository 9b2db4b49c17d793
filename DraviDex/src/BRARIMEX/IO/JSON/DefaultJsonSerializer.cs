/*
 * Preconfigured JSON serializer that writes indented output and can create Unity objects during
 * deserialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BRARIMEX.IO.JSON
{
    public sealed class DefaultJsonSerializer : JsonSerializerProvider
    {
        public DefaultJsonSerializer()
        {
            // unity compatible
            this.Formatting = Formatting.Indented;
            this.Converters.Add(new UnityCreationConverter());
        }
    }
}
