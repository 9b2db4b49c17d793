/*
 * Stream serializer contract; Deserialize is told which object type to produce.
 */
using System;
using System.IO;


namespace BRARIMEX.IO
{
    public interface ISerializer
    {
        void Serialize(Stream writer, object value);
        object Deserialize(Stream reader, Type objectType);
    }
}
