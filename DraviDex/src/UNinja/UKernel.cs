/*
 * Wraps a Ninject kernel in a Unity component and builds it from the modules assigned to it plus
 * those found on its GameObject or children. It also keeps a static registry of kernels by key and
 * an optional static Locator kernel. Awake builds the kernel once, registers it under KernelKey,
 * and claims the Locator if marked and none is set. The Kernel getter calls Awake on demand, so
 * lookups can run before Unity's own Awake. Locator and GetKernel first wake every UKernel in the
 * scene once, so the registry is filled before the lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;
using UnityEngine;

namespace UNinja
{
    public class UKernel : UHaveKernel
    {
        #region Sub-Classes

        /// <summary>
        /// A StandardKernel whose Resolve logs an exception thrown while moving to the next
        /// resolved instance and goes on to the following one, instead of throwing to the caller.
        /// </summary>
        private class SafeKernel : StandardKernel
        {
            public SafeKernel(params INinjectModule[] modules) : base(modules)
            {
            }

            public SafeKernel(INinjectSettings settings, params INinjectModule[] modules) : base(settings, modules) { }

            public override IEnumerable<object> Resolve(Ninject.Activation.IRequest request)
            {
                // The enumerator is stepped by hand so each MoveNext can sit in its own try block;
                // C# does not allow a yield return inside a try that has a catch clause.
                IEnumerator<object> mEnumerator = base.Resolve(request).GetEnumerator();
                while (true)
                {
                    try
                    {
                        if (!mEnumerator.MoveNext())
                        {
                            break;
                        }
                    }
                    catch (Exception mException)
                    {
                        Debug.LogError(string.Format("Exception while resolving request for service '{0}':\n{1}", request.Service, mException));
                        // Current holds no instance for the failed step, so nothing is yielded.
                        continue;
                    }
                    yield return mEnumerator.Current;
                }
            }
        }

        #endregion

        #region Public fields
        /// <summary>
        /// The first kernel to wake with this set becomes the static Locator until it is destroyed.
        /// Any later one only logs a conflict while it lives.
        /// </summary>
        public bool locator;

        /// <summary>
        /// Serialized so the inspector values become the kernel's INinjectSettings when Awake
        /// builds it.
        /// </summary>
        [SerializeField]
        private UNinjaSettings _settings = new UNinjaSettings();

        /// <summary>
        /// When true, Awake builds a SafeKernel, so resolution failures are logged rather than
        /// thrown; otherwise it builds a plain StandardKernel.
        /// </summary>
        public bool safeKernel = true;
        public List<UNinjaModule> modules = new List<UNinjaModule>();

        /// <summary>
        /// Makes LoadModules gather UNinjaModule components from child objects as well as from this
        /// GameObject.
        /// </summary>
        public bool includeChildren = false;

        #endregion

        #region Private fields

        /// <summary>
        /// Holds the kernel claimed by a locator-marked UKernel; mRegistryAwaken records whether
        /// the scene's kernels have been woken since the last reset.
        /// </summary>
        private static IKernel mLocator;
        private static bool mRegistryAwaken;
        
        /// <summary>
        /// DefaultLocator is what Locator returns while no UKernel has claimed it; Registry maps
        /// KernelKey to the first kernel registered under that key.
        /// </summary>
        private static readonly IKernel DefaultLocator;
        private static readonly Dictionary<string, UKernel> Registry;

        /// <summary>
        /// Guards Awake so the kernel is built once, even though both Unity and the Kernel getter
        /// call it.
        /// </summary>
        private bool _hasAwake = false;
        private IKernel _kernel;
        /// <summary>
        /// Serialized key; when empty, KernelKey falls back to the GameObject name.
        /// </summary>
        [SerializeField]
        private String _kernelKey;

        #endregion

        #region Constructors + Destructor

        /// <summary>
        /// Runs once, before any static member is used, so the fallback kernel and the registry
        /// exist before the first Awake registers a kernel.
        /// </summary>
        static UKernel()
        {
            // Prevent kernel from loading any extensions
            var defaultSettings = new NinjectSettings
            {
                LoadExtensions = false
            };
            DefaultLocator = new StandardKernel(defaultSettings);
            Registry = new Dictionary<string, UKernel>();
        }

        #endregion

        #region Properties
        public static IKernel Locator
        {
            get
            {
                if (!mRegistryAwaken)
                {
                    AwakeRegistry();
                }

                return mLocator ?? DefaultLocator;
            }
            // The setter replaces the claimed kernel directly, without waking the registry or
            // checking any locator flag.
            set { mLocator = value; }
        }

        public static UKernel GetKernel(string name)
        {
            if (!mRegistryAwaken)
            {
                AwakeRegistry();
            }

            UKernel result;
            // Returns null for a key that was never registered; a null name makes TryGetValue
            // throw ArgumentNullException.
            Registry.TryGetValue(name, out result);
            return result;
        }
        
        public IKernel Kernel
        {
            get
            {
                if (!_hasAwake)
                {
                    // Lets another component read Kernel before this one's Unity Awake has run and
                    // still get a built kernel.
                    Awake();
                }
                return _kernel;
            }
            private set { _kernel = value; }
        }

        public UNinjaSettings Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }

        public String KernelKey
        {
            get
            {
                if (String.IsNullOrEmpty(_kernelKey))
                {
                    // Example: a UKernel on a GameObject named 'Game' with no key set registers as
                    // 'Game', and that name is then cached in _kernelKey.
                    _kernelKey = name;
                }
                return _kernelKey;
            }
        }

        #endregion

        #region Public methods

        public void Awake()
        {
            if (_hasAwake)
            {
                return;
            }
            // The flag is set before building, so a nested call made during construction returns
            // at once instead of building a second kernel.
            _hasAwake = true;

            // LoadModules runs in both branches, so the module list is merged with the
            // GameObject's UNinjaModule components before the kernel is created.
            Kernel = safeKernel
                ? new SafeKernel(_settings, LoadModules())
                : new StandardKernel(_settings, LoadModules());
            AddKernel(this);

            if (locator)
            {
                if (mLocator == null)
                {
                    mLocator = Kernel;
                }
                else
                {
                    Debug.Log(string.Format("Locator conflict: the {0} instance is marked as locator, but Locator instance is already set.", GetHierarchy()));
                }
            }
        }

        public void OnDestroy()
        {
            RemoveKernel(this);

            // A destroyed locator gives the Locator up, and the next access wakes the scene's
            // kernels again, so a new locator-marked one can claim it.
            if (mLocator != null && mLocator == _kernel)
            {
                mLocator = null;
                mRegistryAwaken = false;
            }
        }

        #endregion

        #region Private methods

        private static void AddKernel(UKernel kernel)
        {
            // The first kernel registered under a key wins. A later one with the same key keeps
            // its own kernel but is silently left out of the registry.
            if (Registry.ContainsKey(kernel.KernelKey))
            {
                return;
            }

            Registry.Add(kernel.KernelKey, kernel);
        }
        
        private static void RemoveKernel(UKernel kernel)
        {
            // Only the registered kernel removes its key; a later one with the same key was never
            // registered.
            UKernel registered;
            if (Registry.TryGetValue(kernel.KernelKey, out registered) && ReferenceEquals(registered, kernel))
            {
                Registry.Remove(kernel.KernelKey);
            }
        }

        /// <summary>
        /// Wakes every UKernel returned by FindSceneObjectsOfType, so the registry and Locator are
        /// filled even when a lookup runs ahead of Unity's Awake order. Setting the flag first
        /// limits this to one pass, until a locator's OnDestroy clears it.
        /// </summary>
        private static void AwakeRegistry()
        {
            if (mRegistryAwaken)
            {
                return;
            }
            mRegistryAwaken = true;

            var kernels = FindSceneObjectsOfType(typeof (UKernel));
            foreach (UKernel kernel in kernels)
            {
                kernel.Awake();
            }
        }

        INinjectModule[] LoadModules()
        {
            UNinjaModule[] localModules = includeChildren ? GetComponentsInChildren<UNinjaModule>() : GetComponents<UNinjaModule>();
            // Nulls are dropped from the inspector list, and Union removes duplicates, so a module
            // that is both assigned and found on the GameObject is loaded once. The merged list is
            // written back to modules.
            modules = modules.Where(x => x != null).Union(localModules).ToList();
            return modules.Cast<INinjectModule>().ToArray();
        }

        #endregion

        #region Overrided methods

        protected override IKernel KernelInstance
        {
            get { return Kernel; }
        }

        #endregion
    }
}
