using System;
using System.Collections.Generic;

namespace BRARIMEX.IO
{
    public class SerializerFactory
    {
        public const string Xml = "XML";
        public const string Json = "JSON";

        /// <summary>
        /// The most recently registered constructor, used by Create() with no name.
        /// </summary>
        static Func<ISerializer> mLastSerializer;
        static readonly Dictionary<string, Func<ISerializer>> Factory;

        public SerializerFactory()
        {
        }

        static SerializerFactory()
        {
            Factory = new Dictionary<string, Func<ISerializer>>();
        }

        public static ISerializer Create()
        {
            return mLastSerializer != null ? mLastSerializer() : null;
        }

        public static ISerializer Create(string name)
        {
            Func<ISerializer> factory;

            // Names are looked up case-insensitively; a null name throws.
            return Factory.TryGetValue(name.ToLowerInvariant(), out factory) ? factory() : null;
        }

        /// <summary>
        /// Register a new serializer in the <see cref="ISerializer"/> Factory.
        /// </summary>
        /// <param name="name">A unique name of the descendant serializer type. </param>
        /// <param name="ctor">A factory method that creates a descendant serializer.</param>
        /// <param name="overwrite">Overwrite when the specified name is already exist.</param>
        public static bool Register(string name, Func<ISerializer> ctor, bool overwrite = false)
        {
            // Keys are stored in lower case, so "XML" and "xml" are the same entry.
            var key = name.ToLowerInvariant();

            if (Factory.ContainsKey(key))
            {
                // A duplicate name without overwrite changes nothing, not even the last
                // serializer.
                if (!overwrite) return false;

                Factory[key] = ctor;
            }
            else Factory.Add(key, ctor);

            mLastSerializer = ctor;

            return true;
        }

        /// <summary>
        /// Register a new serializer in the <see cref="ISerializer"/> Factory.
        /// </summary>
        public static bool Register<T>(string name, bool overwrite = false) where T : ISerializer, new()
        {
            return Register(name, () => new T(), overwrite);
        }
    }
}
