/*
 * Injects Ninject dependencies into a chosen MonoBehaviour when this component wakes. Awake takes
 * the kernel from the assigned UHaveKernel, or from one found on the same GameObject, and passes
 * it to Inject. Inject builds one PropertyValue parameter for each non-empty name in properties
 * and hands them, with the target, to the kernel. Each such property is resolved through
 * ResolveCallback, so one failed resolution is logged and replaced by a fallback instead of
 * stopping the whole injection. Any other exception from the kernel is logged with the object's
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using Ninject.Activation;
using Ninject.Infrastructure;
using Ninject.Parameters;
using UnityEngine;

namespace UNinja
{
    public class UInjector : UNinjaBehaviour, IHaveKernel
    {
        #region Public fields

        public UHaveKernel unityKernel;
        public MonoBehaviour target;
        public List<string> properties = new List<string>();

        #endregion

        #region Private methods
        
        /// <summary>
        /// Resolves one named property within the injection context. On any exception it logs the
        /// target name and kernel, then returns the target's default value, or null when the target
        /// has none.
        /// </summary>
        private static object ResolveCallback(IContext context, Ninject.Planning.Targets.ITarget target)
        {
            try
            {
                return target.ResolveWithin(context);
            }
            catch (Exception exception)
            {
                Debug.LogError(string.Format("Failed to resolve target '{0}' within kernel '{1}':\n{2}",
                    target.Name, context.Kernel, exception));
                return target.HasDefaultValue ? target.DefaultValue : null;
            }
        }

        #endregion

        #region Properties

        public IKernel Kernel
        {
            get
            {
                // Null while no UHaveKernel is assigned or found, which Awake reports as a missing
                // kernel.
                return unityKernel != null ? ((IHaveKernel)unityKernel).Kernel : null;
            }
        }

        #endregion

        #region Public API

        public void Awake()
        {
            // Find UKernel if none set
            if (unityKernel == null)
            {
                unityKernel = FindKernel();
            }

            // Look for kernel
            IKernel kernel = Kernel;

            // A missing kernel is logged as an exception object and injection is skipped, so Awake
            // itself does not throw.
            if (kernel == null)
            {
                string errorMessage = string.Format("Kernel is not found on the gameobject '{0}'.", gameObject);
                Debug.LogException(new NullReferenceException(errorMessage));
                return;
            }

            // Inject
            Inject(kernel);
        }

        public void Inject(IKernel kernel)
        {
            // A missing target is only logged at normal level and skips injection, while a null
            // kernel below throws.
            if (target == null)
            {
                string errorMessage = string.Format("Injection target is not set on the gameobject '{0}'.", gameObject);
                Debug.Log(new NullReferenceException(errorMessage));
                return;
            }

            if (kernel == null)
            {
                throw new NullReferenceException("Kernel is not set.");
            }

            // Create parameters
            IEnumerable<IParameter> parameters = properties
                .Where(mParameter => !string.IsNullOrEmpty(mParameter))
                .Select(mParameter => (IParameter)new PropertyValue(mParameter, ResolveCallback));

            // Inject
            try
            {
                // ToArray runs the lazy Where/Select query once. Null and empty names are dropped,
                // so an empty list injects with no property parameters.
                kernel.Inject(target, parameters.ToArray());
            }
            catch (Exception exception)
            {
                Debug.LogError(string.Format("Exception on GameObject {0}:\n{1}", GetHierarchy(), exception));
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
