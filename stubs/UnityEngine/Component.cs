// Stand-in for the Unity engine (UnityEngine): Component and Behaviour, the parts a GameObject is made of.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mAwake;
        internal bool mStarted;

        internal static Component Create(Type type, GameObject owner)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + type + " is not a component type that can be added.");
            }
            Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.mGameObject = owner;
            System.Reflection.ConstructorInfo ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null)
            {
                throw new ArgumentException("AddComponent: " + type + " has no parameterless constructor.");
            }
            ctor.Invoke(c, null);
            return c;
        }

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        /// <summary>
        /// Any string is compared as it is here, whereas Unity reports an error for a tag that is
        /// not defined in its tag settings.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return mGameObject.tag == tag;
        }

        // Instantiate: takes the state of the original; copyValue copies a field value, pointing references inside the copied hierarchy at the copies.
        internal virtual void CopyFrom(Component original, Func<object, object> copyValue)
        {
            Cloner.CopyFields(original, this, copyValue);
        }

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        internal override bool IsActiveForFind()
        {
            return mGameObject.activeInHierarchy;
        }

        // Awake once the object is active, then OnEnable if enabled.
        internal void Wake()
        {
            if (mDestroyed || !mGameObject.activeInHierarchy)
            {
                return;
            }
            if (!mAwake)
            {
                mAwake = true;
                Engine.Send(this, "Awake");
            }
            if (IsEnabled && !mDestroyed && mGameObject.activeInHierarchy)
            {
                Engine.Send(this, "OnEnable");
            }
        }

        internal void Destroyed(bool wasActive)
        {
            if (mDestroyed)
            {
                return;
            }
            if (wasActive && mAwake && IsEnabled)
            {
                Engine.Send(this, "OnDisable");
            }
            if (this is MonoBehaviour)
            {
                ((MonoBehaviour)this).StopAllCoroutines();
            }
            if (mAwake)
            {
                Engine.Send(this, "OnDestroy");
            }
            Forget();
        }

        internal override void DestroyNow()
        {
            if (mDestroyed)
            {
                return;
            }
            Destroyed(mGameObject.activeInHierarchy);
            mGameObject.mComponents.Remove(this);
        }

        #region Components

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        #endregion

        #region Messages

        public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }

        #endregion
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                if (mDestroyed || !mAwake || !mGameObject.activeInHierarchy)
                {
                    return;
                }
                Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal override bool IsEnabled
        {
            get { return mEnabled; }
        }
    }
}
