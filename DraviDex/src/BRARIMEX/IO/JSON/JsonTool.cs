/*
 * Registers the default JSON serializer with SerializerFactory and exposes a shared instance, both
 * once, in the static constructor.
 */
namespace BRARIMEX.IO.JSON
{
    [EntryPoint]
    public static class JsonTool
    {
        static JsonTool()
        {
            SerializerFactory.Register<DefaultJsonSerializer>(SerializerFactory.Json, false);

            Serializer = new DefaultJsonSerializer();
        }

        public static ISerializer Serializer
        {
            get;
            private set;
        }
    }
}
