// Stand-in for the Unity engine (UnityEngine): the Java bridge to an Android device; there is no device, so calls do nothing and return the default (an object result is an empty handle, whose calls do the same).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        internal string ClassName { get; private set; }

        public T Call<T>(string methodName, params object[] args) { return Nothing<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Nothing<T>(methodName); }
        public T Get<T>(string fieldName) { return Nothing<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Nothing<T>(fieldName); }

        static T Nothing<T>(string member)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
