// Stand-in for the Unity engine (UnityEngine): Object, the base of scene objects and assets, with Unity's null rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Every constructed object is put in a live list with an increasing id. The ==, != and bool
    /// operators treat a destroyed object as null, and FindObjectsOfType searches that live list.
    /// For Instantiate, Cloner first rebuilds the GameObject tree and records each source object
    /// against its copy. It then copies the component fields, so references that point into the
    /// tree land on the copies.
    /// </summary>
    public class Object
    {
        internal static readonly List<Object> sLive = new List<Object>();
        static int sNextId;

        readonly int mId;
        internal string mName = string.Empty;
        internal bool mDestroyed;

        public HideFlags hideFlags { get; set; }

        public Object()
        {
            mId = ++sNextId;
            sLive.Add(this);
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                return (object)c != null && (object)c.mGameObject != null ? c.mGameObject.mName : mName;
            }
            set
            {
                Component c = this as Component;
                if ((object)c != null && (object)c.mGameObject != null)
                {
                    c.mGameObject.mName = value;
                }
                else
                {
                    mName = value;
                }
            }
        }

        public int GetInstanceID()
        {
            return mId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return this == (other as Object) && (other is Object || other == null);
        }

        public override int GetHashCode()
        {
            return mId;
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.mDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            Forget();
        }

        internal void Forget()
        {
            mDestroyed = true;
            sLive.Remove(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
            {
                return;
            }
            GameObject go = target is Component ? ((Component)target).mGameObject : target as GameObject;
            if ((object)go != null)
            {
                go.transform.root.gameObject.mKeepOnLoad = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return Cloner.Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return Cloner.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return sLive.Where(o => !o.mDestroyed && type.IsInstanceOfType(o) && o.IsActiveForFind()).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindSceneObjectsOfType(Type type)
        {
            return FindObjectsOfType(type).Where(o => o is GameObject || o is Component).ToArray();
        }

        internal virtual bool IsActiveForFind()
        {
            return true;
        }
    }
}

namespace UnityEngine
{
    // Instantiate: copies an object, a GameObject with its children and components, as Unity's serializer would.
    internal static class Cloner
    {
        /// <summary>
        /// Nested plain classes are deep-copied only down to this depth; a deeper one is handed to
        /// the copy as the same reference, while Unity's serializer goes ten levels deep.
        /// </summary>
        const int MaxDepth = 7;

        internal static Object Clone(Object original, System.Action<Transform> place)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original is Component ? ((Component)original).mGameObject : original as GameObject;
            if ((object)source == null)
            {
                Object copy = (Object)System.Activator.CreateInstance(original.GetType(), true);
                bool engineType = original.GetType().Assembly == typeof(Object).Assembly;
                CopyFields(original, copy, value => CopyValue(value, map, engineType, 0));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, null, map, pairs);
            foreach (var pair in pairs)
            {
                bool engineType = pair.Key.GetType().Assembly == typeof(Object).Assembly;
                pair.Value.CopyFrom(pair.Key, value => CopyValue(value, map, engineType, 0));
            }
            root.mName = source.mName + "(Clone)";
            if (place != null)
            {
                place(root.transform);
            }
            foreach (GameObject go in root.Subtree().ToList())
            {
                go.Activated();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.mName, source.mActiveSelf) { tag = source.tag, layer = source.layer, hideFlags = source.hideFlags };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyLocal(source.transform);
            go.transform.SetParentRaw(parent);
            foreach (Component component in source.mComponents.Where(c => !(c is Transform)))
            {
                Component copy = Component.Create(component.GetType(), go);
                go.mComponents.Add(copy);
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in source.transform.mChildren)
            {
                CloneTree(child.mGameObject, go.transform, map, pairs);
            }
            return go;
        }

        static readonly HashSet<System.Type> sEngineBases = new HashSet<System.Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(object) };

        // Engine types copy all their fields; scripts copy their serialized fields.
        internal static void CopyFields(object from, object to, System.Func<object, object> copyValue)
        {
            if (from is Behaviour)
            {
                ((Behaviour)to).mEnabled = ((Behaviour)from).mEnabled;
            }
            for (System.Type t = from.GetType(); t != null && !sEngineBases.Contains(t); t = t.BaseType)
            {
                bool allFields = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // IsSerializable accepts Dictionary, since it is a [Serializable] class, so a
                    // script's Dictionary field is copied into the clone here, whereas Unity's
                    // serializer leaves dictionaries out of the copy.
                    if (allFields || AssetFiles.IsSerialized(field) && IsSerializable(field.FieldType))
                    {
                        field.SetValue(to, copyValue(field.GetValue(from)));
                    }
                }
            }
        }

        static bool IsSerializable(System.Type type)
        {
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && !type.IsGenericType) || (type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(System.Delegate).IsAssignableFrom(type));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool allFields, int depth)
        {
            // A null field stays null in the copy, while Unity's serializer gives a script's null
            // field of a [Serializable] class type a new default instance in the clone.
            if (value == null || value is string)
            {
                return value;
            }
            if (value is Object)
            {
                Object o = (Object)value;
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            System.Array array = value as System.Array;
            if (array != null && !array.GetType().GetElementType().IsValueType)
            {
                System.Array arrayCopy = (System.Array)array.Clone();
                for (int i = 0; i < arrayCopy.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), map, allFields, depth), i);
                }
                return arrayCopy;
            }
            if (array != null)
            {
                return array.Clone();
            }
            System.Collections.IList list = value as System.Collections.IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList listCopy = (System.Collections.IList)System.Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, map, allFields, depth));
                }
                return listCopy;
            }
            System.Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                System.Collections.IDictionary dictionary = (System.Collections.IDictionary)value;
                System.Collections.IDictionary dictionaryCopy = (System.Collections.IDictionary)System.Activator.CreateInstance(type);
                foreach (System.Collections.DictionaryEntry entry in dictionary)
                {
                    dictionaryCopy[entry.Key] = CopyValue(entry.Value, map, allFields, depth);
                }
                return dictionaryCopy;
            }
            // Scripts copy their [Serializable] classes; engine types copy every plain class they hold.
            if (type.IsClass && (allFields || type.IsSerializable) && !typeof(System.Delegate).IsAssignableFrom(type) && depth < MaxDepth && !(value is System.Collections.IEnumerable))
            {
                object copy = sMemberwiseClone.Invoke(value, null);
                for (System.Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (allFields || AssetFiles.IsSerialized(field))
                        {
                            field.SetValue(copy, CopyValue(field.GetValue(value), map, allFields, depth + 1));
                        }
                    }
                }
                return copy;
            }
            return value;
        }

        static readonly MethodInfo sMemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
