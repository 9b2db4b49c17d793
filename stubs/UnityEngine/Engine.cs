// Stand-in for the Unity engine (UnityEngine): the frame loop a host or a test drives, and the message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();

        static float sFrameStep = 1f / 30f;
        public static float FrameStep { get { return sFrameStep; } set { sFrameStep = value; } }

        static string sResourcesPath = Folder("DRAVIDEX_RESOURCES", "Resources");
        public static string ResourcesPath { get { return sResourcesPath; } set { sResourcesPath = value; } }
        static string sStreamingAssetsPath = Folder("DRAVIDEX_STREAMING_ASSETS", "StreamingAssets");
        public static string StreamingAssetsPath { get { return sStreamingAssetsPath; } set { sStreamingAssetsPath = value; } }
        static string sPersistentDataPath = Folder("DRAVIDEX_PERSISTENT_DATA", "PersistentData");
        public static string PersistentDataPath { get { return sPersistentDataPath; } set { sPersistentDataPath = value; } }
        static string sDataPath = Folder("DRAVIDEX_DATA", ".");
        public static string DataPath { get { return sDataPath; } set { sDataPath = value; } }

        // Set once Application.Quit was called; a host stops running frames then.
        public static bool QuitRequested { get; internal set; }

        internal static bool InFrame { get; private set; }
        internal static bool AtEndOfFrame { get; private set; }

        static string Folder(string variable, string name)
        {
            string value = Environment.GetEnvironmentVariable(variable);
            return Path.GetFullPath(string.IsNullOrEmpty(value) ? Path.Combine(Directory.GetCurrentDirectory(), name) : value);
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame();
            }
            return condition();
        }

        // Destroys the scene's roots (inactive ones too, which a search by type misses), forgets every
        // object and restarts the clock, the level state and the input.
        public static void Reset()
        {
            foreach (GameObject go in Object.sLive.OfType<GameObject>().Where(g => (object)g.transform.parent == null && !g.mIsAsset && !g.mDestroyed).ToList())
            {
                go.DestroyNow();
            }
            foreach (Object o in Object.sLive.ToList())
            {
                o.mDestroyed = true;
            }
            Object.sLive.Clear();
            sDestroys.Clear();
            Coroutines.Reset();
            Time.Reset();
            Random.Reset();
            Application.Reset();
            Input.Reset();
            GUI.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            QuitRequested = false;
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        public static void Focus(bool focused)
        {
            Broadcast("OnApplicationFocus", focused);
        }

        static void Frame()
        {
            Time.BeginFrame();
            InFrame = true;
            try
            {
                foreach (Component c in Live())
                {
                    if (!c.mStarted && Runs(c))
                    {
                        c.mStarted = true;
                        Send(c, "Start");
                    }
                }
                while (Time.BeginFixedStep())
                {
                    Phase("FixedUpdate");
                }
                Time.EndFixedSteps();
                Phase("Update");
                Coroutines.Resume(false);
                Phase("LateUpdate");
                // OnGUI is called once per frame here, whereas Unity calls it for each GUI event,
                // such as layout and repaint, so at least twice a frame.
                Phase("OnGUI");
                AtEndOfFrame = true;
                Coroutines.Resume(true);
                foreach (var d in sDestroys.Where(d => d.Value <= Time.time).ToList())
                {
                    sDestroys.Remove(d);
                    d.Key.DestroyNow();
                }
                Application.AdvanceLoads();
                Input.EndFrame();
                GUI.Reset();
            }
            finally
            {
                InFrame = false;
                AtEndOfFrame = false;
            }
        }

        static Component[] Live()
        {
            return Object.sLive.OfType<Component>().ToArray();
        }

        static bool Runs(Component c)
        {
            return !c.mDestroyed && c.mAwake && c.IsEnabled && c.mGameObject.activeInHierarchy;
        }

        static void Phase(string message)
        {
            foreach (Component c in Live())
            {
                if (c.mStarted && Runs(c))
                {
                    Send(c, message);
                }
            }
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (Component c in Live())
            {
                if (!c.mDestroyed && c.mAwake && c.mGameObject.activeInHierarchy)
                {
                    Send(c, message, arg);
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            sDestroys.Add(new KeyValuePair<Object, float>(target, Time.time + delay));
        }

        // A method of that name on the type or its bases, public or not, taking no or one parameter.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!sMethods.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                sMethods[type] = methods;
            }
            if (methods.TryGetValue(name, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length)
                    .FirstOrDefault();
            }
            methods[name] = found;
            return found;
        }

        // Calls the message on the component if it has it; exceptions are logged, as Unity does.
        internal static bool Send(Component target, string message, object arg = null)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null)
            {
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                Type type = parameters[0].ParameterType;
                if (arg == null && type.IsValueType)
                {
                    arg = Activator.CreateInstance(type);
                }
                else if (arg != null && !type.IsInstanceOfType(arg))
                {
                    Debug.LogError("Failed to call function " + message + " of class " + target.GetType().Name + ": the parameter does not match");
                    return true;
                }
                args = new[] { arg };
            }
            try
            {
                // A message written as a coroutine (e.g. IEnumerator Start) runs as one.
                IEnumerator routine = method.Invoke(target, args) as IEnumerator;
                if (routine != null && target is MonoBehaviour)
                {
                    ((MonoBehaviour)target).StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static bool SendToObject(GameObject target, string message, object arg)
        {
            bool received = false;
            foreach (Component c in target.mComponents.ToArray())
            {
                if (!c.mDestroyed && Send(c, message, arg))
                {
                    received = true;
                }
            }
            return received;
        }
    }
}
