/*
 * Gives access to a UKernel elsewhere in the scene. The kernel is either assigned directly or
 * looked up in the static UKernel registry by kernelKey, which defaults to 'Kernel'.
 */
using Ninject;
using UnityEngine;

namespace UNinja
{
    public class UKernelReference : UHaveKernel
    {
        #region Public fields

        public UKernel kernel;
        public string kernelKey = "Kernel";

        #endregion
        
        #region Public API

        /// <summary>
        /// Awake only reports a missing kernel. GetKernel retries the lookup on every access while
        /// kernel is still null, so a kernel registered later is still found.
        /// </summary>
        public virtual void Awake()
        {
            if (kernel == null)
            {
                kernel = GetKernel();
            }
            // Look for kernel
            if (kernel == null)
            {
                Debug.LogError(string.Format("GameObject :{0} -> Kernel with name '{1}' not found.", GetHierarchy(), kernelKey));
            }
        }

        protected UKernel GetKernel()
        {
            if (kernel == null)
            {
                kernel = UKernel.GetKernel(kernelKey);
            }
            return kernel;
        }
        
        #endregion

        #region Overrided methods

        protected override IKernel KernelInstance
        {
            get
            {
                UKernel kernelInstance = GetKernel();
                // Null when no kernel is registered under the key, so callers must handle a
                // missing kernel.
                return kernelInstance != null ? kernelInstance.Kernel : null;
            }
        }

        #endregion
    }
}
