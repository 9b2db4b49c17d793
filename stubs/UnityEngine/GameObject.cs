// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components in the scene hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mKeepOnLoad;
        internal bool mIsAsset;
        readonly Transform mTransform;

        string mTag = "Untagged";
        /// <summary>
        /// Any string is kept as the tag in this stub, unlike Unity, where setting a tag that is
        /// not defined in the project throws.
        /// </summary>
        public string tag { get { return mTag; } set { mTag = value; } }
        /// <summary>
        /// Any int is stored as the layer in this stub, unlike Unity, where a layer outside 0 to 31
        /// is refused with a logged error.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool active)
        {
            mName = name;
            mActiveSelf = active;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
        }

        // A prefab asset: never active in the scene; Instantiate makes scene copies of it.
        internal static GameObject CreateAsset(string name)
        {
            return new GameObject(name, true) { mIsAsset = true };
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; (object)t != null; t = t.mParent)
                {
                    if (!t.mGameObject.mActiveSelf || t.mGameObject.mIsAsset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal override bool IsActiveForFind()
        {
            return activeInHierarchy;
        }

        #region Activation

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            List<GameObject> subtree = Subtree().ToList();
            List<bool> before = subtree.Select(g => g.activeInHierarchy).ToList();
            mActiveSelf = value;
            ApplyActivation(subtree, before);
        }

        // Wakes or puts to sleep the objects whose activeInHierarchy changed.
        internal static void ApplyActivation(List<GameObject> subtree, List<bool> before)
        {
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject go = subtree[i];
                if (go.mDestroyed || before[i] == go.activeInHierarchy)
                {
                    continue;
                }
                if (before[i])
                {
                    go.Deactivated();
                }
                else
                {
                    go.Activated();
                }
            }
        }

        // Awake (first time) and OnEnable for the enabled behaviours of an object that became active.
        internal void Activated()
        {
            foreach (Component c in mComponents.ToArray())
            {
                c.Wake();
            }
        }

        // OnDisable for the enabled behaviours; their coroutines stop.
        internal void Deactivated()
        {
            foreach (Component c in mComponents.ToArray())
            {
                if (c.mAwake && c.IsEnabled)
                {
                    Engine.Send(c, "OnDisable");
                }
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StopAllCoroutines();
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in mTransform.mChildren.ToArray())
            {
                foreach (GameObject go in child.mGameObject.Subtree())
                {
                    yield return go;
                }
            }
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // The base MonoBehaviour is refused: only a script deriving from it can be added.
            if (componentType == typeof(MonoBehaviour))
            {
                Debug.LogError("AddComponent with MonoBehaviour is not allowed. Create a class that derives from MonoBehaviour and add it instead.");
                return null;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.mType) == null)
                {
                    AddComponent(required.mType);
                }
            }
            Component component = Component.Create(componentType, this);
            mComponents.Add(component);
            component.Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return mComponents.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return mComponents.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return mComponents.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            return Subtree().Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents).FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.mComponents).OfType<T>().ToArray();
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        #endregion

        #region Messages

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        // Every component of the object that has the method gets it, enabled or not.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Require(Engine.SendToObject(this, methodName, value), methodName, options);
        }

        // The object and its active children.
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in Subtree().ToList())
            {
                if (go.activeInHierarchy && Engine.SendToObject(go, methodName, null))
                {
                    received = true;
                }
            }
            Require(received, methodName, options);
        }

        static void Require(bool received, string methodName, SendMessageOptions options)
        {
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        #endregion

        internal override void DestroyNow()
        {
            if (mDestroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            foreach (Transform child in mTransform.mChildren.ToArray())
            {
                child.mGameObject.DestroyNow();
            }
            foreach (Component c in mComponents.ToArray())
            {
                c.Destroyed(wasActive);
            }
            mTransform.SetParentRaw(null);
            mComponents.Clear();
            Forget();
        }
    }
}
