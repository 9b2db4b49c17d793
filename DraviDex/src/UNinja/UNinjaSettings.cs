/*
 * Holds Ninject kernel settings in serialized fields, so they can be set in the Unity inspector
 * and passed to a kernel, as UKernel does. Each serialized flag defaults to false. The constructor
 * fixes the cache pruning interval, the inject attribute and the default scope, which have no
 * serialized backing. The obsolete key-value Get and Set store nothing: Get returns the supplied
 * default and Set discards the value.
 */
using System;
using Ninject;
using Ninject.Activation;
using Ninject.Infrastructure;
using UnityEngine;

namespace UNinja
{
    [Serializable]
    public class UNinjaSettings : INinjectSettings
    {
        #region Public fields

        /// <summary>
        /// Each serialized field backs the matching INinjectSettings property below. Properties
        /// with private setters change only through serialization.
        /// </summary>
        [SerializeField]
        private bool _allowNullInjection = false;

        [SerializeField]
        private bool _activationCacheDisabled = false;

        [SerializeField]
        private bool _injectParentPrivateProperties = false;

        [SerializeField]
        private bool _injectNonPublic = false;

        [SerializeField]
        private bool _useReflectionBasedInjection = false;

        [SerializeField]
        private bool _loadExtensions = false;

        /// <summary>
        /// No initializer, so it stays null until set through the inspector.
        /// </summary>
        [SerializeField]
        private string[] _extensionSearchPatterns;

        [SerializeField]
        private bool _throwOnGetServiceNotFound = false;

        #endregion

        #region Public API

        public UNinjaSettings()
        {
            // These three values have no serialized field, so they come only from this
            // constructor: a 30-second pruning interval, Ninject's InjectAttribute as the marker,
            // and a transient default scope.
            CachePruningInterval = TimeSpan.FromSeconds(30);
            InjectAttribute = typeof (InjectAttribute);
            DefaultScopeCallback = StandardScopeCallbacks.Transient;
        }

        [Obsolete]
        T INinjectSettings.Get<T>(string key, T defaultValue)
        {
            // The key is ignored, so every lookup yields the caller's default.
            return defaultValue;
        }

        [Obsolete]
        void INinjectSettings.Set(string key, object value)
        {
        }

        #region INinjectSettings

        /// <summary>
        /// The private setters are never used, so these keep the constructor's values.
        /// </summary>
        public Type InjectAttribute { get; private set; }
        public TimeSpan CachePruningInterval { get; private set; }
        public Func<IContext, object> DefaultScopeCallback { get; private set; }

        public bool UseReflectionBasedInjection
        {
            get { return _useReflectionBasedInjection; }
            private set { _useReflectionBasedInjection = value; }
        }

        public bool InjectNonPublic
        {
            get { return _injectNonPublic; }
            set { _injectNonPublic = value; }
        }

        public bool InjectParentPrivateProperties
        {
            get { return _injectParentPrivateProperties; }
            set { _injectParentPrivateProperties = value; }
        }

        public bool ActivationCacheDisabled
        {
            get { return _activationCacheDisabled; }
            set { _activationCacheDisabled = value; }
        }

        public bool AllowNullInjection
        {
            get { return _allowNullInjection; }
            set { _allowNullInjection = value; }
        }

        public bool LoadExtensions
        {
            get { return _loadExtensions; }
            private set { _loadExtensions = value; }
        }

        public string[] ExtensionSearchPatterns
        {
            get { return _extensionSearchPatterns; }
            private set { _extensionSearchPatterns = value; }
        }

        public bool ThrowOnGetServiceNotFound
        {
            get { return _throwOnGetServiceNotFound; }
            set { _throwOnGetServiceNotFound = value; }
        }

        #endregion

        #endregion
    }
}
