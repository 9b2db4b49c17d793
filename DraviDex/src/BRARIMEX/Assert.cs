using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Generic;

namespace BRARIMEX
{
    /// <summary>
    /// Provides a set of static methods for testing assertions in a code routine.
    /// </summary>
    public static class Assert
    {
        /// <summary>
        /// Checks that the expression is <see langword="null"/>.
        /// </summary>
        public static void IsNull<T>(T value, string name)
        {
            // For value types the comparison with null is always false, so this never throws for
            // them.
            if (value != null)
                throw new ArgumentException(string.Format("{0} is not null.", name), name);
        }

        /// <summary>
        /// Checks that the expression is not <see langword="null"/>.
        /// </summary>
        public static void NotNull<T>(T value, string name = null, string message = null)
        {
            if (value == null)
                throw new ArgumentNullException(name, string.Format("{0} is null.\n{1}", name ?? typeof(T).ToString(), message));
        }

        /// <summary>
        /// Indicates whether a value of the source is assignable to a variable of the target type.
        /// Throws the <see cref="InvalidCastException"/> when type is not assignable.
        /// </summary>
        public static void IsAssignable(Type valueType, Type baseType)
        {
            NotNull(valueType, "valueType");
            NotNull(baseType, "baseType");

            // The check runs with valueType as the source, so this passes when valueType is
            // baseType or one of its descendants.
            if (!baseType.IsAssignableFrom(valueType))
                throw new InvalidCastException(string.Format("{0} is not assignable to {1}!", valueType, baseType));
        }
    }

    /// <summary>
    /// Represents a class that used to mark the single-static entry point of environment or application.
    /// </summary>
    /// <example>
    /// [BRARIMEX.EntryPoint]
    /// public class EmbeddedApplication
	/// {
    ///     static EmbeddedApplication()
    ///     {
    ///        Log.Debug("Hello world!");
    ///     }
    /// }
    /// </example>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class EntryPointAttribute : Attribute
    {
        /// <summary>
        /// Marks a class for one-time processing by Execute; each marked type is handled at most
        /// once per domain.
        /// </summary>
        public const string EmitMethodName = "StaticEntryPointAttributeMethod";
        
        private DynamicMethod _dynamicMethod;

        public EntryPointAttribute()
        {
            
        }

        static readonly Type SelfType = typeof (EntryPointAttribute);
        /// <summary>
        /// Types already handled; Execute skips them on later calls.
        /// </summary>
        static readonly HashSet<Type> ProcessedTypes = new HashSet<Type>();

        static DynamicMethod EmitDynamicMethod(Type target)
        {
            // Skip-visibility is enabled and the method is tied to the target type.
            var method = new DynamicMethod(EmitMethodName, typeof (int), null, target, true);
            
            var generator = method.GetILGenerator();

            // The emitted body only returns 1, so each invocation reports success.
            generator.Emit(OpCodes.Ldc_I4, 1);
            generator.Emit(OpCodes.Ret);

            return method;
        }

        public static void Execute()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            
            foreach (var assembly in assemblies)
            {
                try
                {
                    // GetTypes can throw for assemblies that fail to load; the empty catch skips
                    // that whole assembly.
                    var types = assembly.GetTypes();

                    foreach (var type in types)
                    {
                        // AllowMultiple is false, so there is at most one attribute per type.
                        var attr = type.GetCustomAttributes(SelfType, false).FirstOrDefault() as EntryPointAttribute;

                        if (attr != null && !ProcessedTypes.Contains(type))
                            attr.Execute(type);
                    }
                }
                catch
                {
                }
            }
        }

        private void Execute(Type target)
        {
            // The method is emitted once per attribute instance and reused afterwards.
            if (_dynamicMethod == null)
            {
                _dynamicMethod = EmitDynamicMethod(target);
            }
            
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(target.TypeHandle);
            var result = Convert.ToBoolean(_dynamicMethod.Invoke(null, null));

            // Only a nonzero result marks the type as processed.
            if (result)
                ProcessedTypes.Add(target);
        }
    }
}
