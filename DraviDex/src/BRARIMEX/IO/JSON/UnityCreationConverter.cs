using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BRARIMEX.IO.JSON
{
    /// <summary>
    /// Suport instantiation of <see cref="UnityEngine.Object"/> classes.
    /// </summary>
    /// <seealso href="http://forum.unity3d.com/threads/125618-Deserializing-JSON-objects-into-Unity-class-instance"/>
    public class UnityCreationConverter : CustomCreationConverter<UnityEngine.Object>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnityCreationConverter"/> class.
        /// </summary>
        public UnityCreationConverter()
        {
            // empty constructor
        }

        /// <summary>
        /// Initializes the <see cref="UnityCreationConverter"/> class.
        /// </summary>
        static UnityCreationConverter()
        {
            // Runs before the first static access, so Converter starts with a default instance
            // that callers may replace.
            if (Converter == null)
            {
                Converter = new UnityCreationConverter();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the default instance of the <see cref="JsonConverter"/>.
        /// </summary>
        public static JsonConverter Converter
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Specifies the type of object supported by the converter.
        /// </summary>
        public enum UnityObject
        {
            /// <summary>
            /// The creation strategy chosen for each type by ResolveCreationType.
            /// </summary>
            None, ScriptableObject, Other
        }

        /// <summary>
        /// Function to assess values and outputs a valid object type.
        /// </summary>
        /// <param name="type">
        /// <see cref="Type"/> of an object
        /// </param>
        /// <returns>
        /// The <see cref="UnityObject"/> value describing how the type is created.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <see cref="type"/> is a null reference.
        /// </exception>
        /// <seealso href="http://docs.unity3d.com/ScriptReference/"/>
        private static UnityObject ResolveCreationType(Type type)
        {
            // The order matters: ScriptableObject is itself a UnityEngine.Object, so it must be
            // tested before falling through to Other.
            if (type == null) throw new ArgumentNullException("type", @"Type is not specified.");

            // filter UnityObject from others objects
            if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // if is not is a class assignable for unity object
                return UnityObject.None;
            }

            // if is a type assignable for UnityEngine.ScriptableObject
            if (typeof(UnityEngine.ScriptableObject).IsAssignableFrom(type))
            {
                return UnityObject.ScriptableObject;
            }

            // if is a class assignable for unity object
            return UnityObject.Other;
        }

        /// <summary>
        /// Create an instance of objectType.
        /// </summary>
        /// <param name="objectType">
        /// Type of object that will be create.
        /// </param>
        /// <returns>
        /// The instance object of specified type.
        /// </returns>
        public override UnityEngine.Object Create(Type objectType)
        {
            if (objectType == null) throw new ArgumentNullException("objectType");

            switch (ResolveCreationType(objectType))
            {
                // Non-Unity types are rejected here instead of being created with Activator.
                case UnityObject.None: throw new ArgumentException(string.Format(
                  "Type {0} is not assignable from type {1}!", typeof(UnityEngine.Object), objectType));
                case UnityObject.ScriptableObject:
                    // ScriptableObject instances must be created through CreateInstance, not
                    // through a constructor.
                    return UnityEngine.ScriptableObject.CreateInstance(objectType);
                case UnityObject.Other:
                    // Requires a public parameterless constructor; otherwise Activator throws
                    // MissingMethodException.
                    return (UnityEngine.Object)Activator.CreateInstance(objectType);
                // Not reached while ResolveCreationType returns only the three enum values.
                default: throw new ArgumentOutOfRangeException("objectType");
            }
        }

        #endregion
    }
}
