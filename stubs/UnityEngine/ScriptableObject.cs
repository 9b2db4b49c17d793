// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a script-defined asset.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // An abstract type or one not deriving from ScriptableObject throws here, whereas
            // Unity logs an error and returns null.
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            instance.Message("Awake");
            instance.Message("OnEnable");
            return instance;
        }

        internal void Message(string name)
        {
            MethodInfo method = Engine.FindMethod(GetType(), name);
            if (method != null && method.GetParameters().Length == 0)
            {
                try
                {
                    method.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        internal override void DestroyNow()
        {
            Message("OnDisable");
            Message("OnDestroy");
            Forget();
        }

        // A class by full or short name in any loaded assembly.
        internal static Type FindType(string name)
        {
            Type[] types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try
                {
                    return a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.Types.Where(t => t != null).ToArray();
                }
            }).ToArray();
            return types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t));
        }
    }
}
