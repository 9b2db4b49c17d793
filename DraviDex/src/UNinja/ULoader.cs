/*
 * Loads extra Ninject modules into an existing kernel when this component wakes. Awake takes the
 * kernel from the assigned UHaveKernel, or from one found on the same GameObject, and passes the
 * inspector module list to Load.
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
    public class ULoader : UNinjaBehaviour, IHaveKernel
    {
        #region Public fields
        public UHaveKernel unityKernel;
        public List<UNinjaModule> modules = new List<UNinjaModule>();
        #endregion

        #region Properties

        public IKernel Kernel
        {
            get
            {
                return unityKernel != null ? ((IHaveKernel)unityKernel).Kernel : null;
            }
        }
        #endregion

        #region Public methods

        public void Awake()
        {
            // Find UKernel if none set
            if (unityKernel == null)
            {
                unityKernel = FindKernel();
            }
            // Look for kernel
            IKernel kernel = Kernel;

            // A missing kernel is logged as an exception with the object's hierarchy, and no
            // modules are loaded.
            if (kernel == null)
            {
                string errorMessage = string.Format("Kernel is not found on the gameobject '{0}'.", GetHierarchy());
                Debug.LogException(new NullReferenceException(errorMessage));
                return;
            }

            // Inject
            Load(kernel, modules.Cast<INinjectModule>().ToArray());
        }

        /// <summary>
        /// Can also be called directly with any kernel and modules. A null kernel throws, while any
        /// exception from kernel.Load is only logged with the hierarchy.
        /// </summary>
        public void Load(IKernel kernel, params INinjectModule[] ninjectModules)
        {
            if (kernel == null)
            {
                throw new NullReferenceException("Kernel is null");
            }

            // Inject
            try
            {
                kernel.Load(ninjectModules);
            }
            catch (Exception exception)
            {
                Debug.LogError(string.Format("Exception on {0}: {1}", GetHierarchy(), exception));
            }
        }
        #endregion

        #region Private methods

        private UHaveKernel FindKernel()
        {
            return GetComponent<UHaveKernel>();
        }

        #endregion
    }
}
