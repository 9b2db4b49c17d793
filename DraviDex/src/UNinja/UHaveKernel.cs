/*
 * Base for Unity components that expose a Ninject kernel: subclasses supply KernelInstance, which
 * the explicit IHaveKernel.Kernel returns.
 */
using UnityEngine;
using Ninject.Infrastructure;

namespace UNinja
{
    public abstract class UHaveKernel : UNinjaBehaviour, IHaveKernel
    {
        protected abstract Ninject.IKernel KernelInstance { get; }

        #region IHaveKernel Members

        Ninject.IKernel IHaveKernel.Kernel { get { return KernelInstance; } }

        #endregion
    }


    /// <summary>
    /// The null check uses Unity's overloaded equality, so a destroyed component yields a null
    /// kernel just like a null reference.
    /// </summary>
    public static class UNinjaExtensions
    {
        /// <summary>
        /// Get the work kernel.
        /// </summary>
        public static Ninject.IKernel GetKernel(this UHaveKernel unityKernel)
        {
            // unity object
            return unityKernel != null ? ((IHaveKernel)unityKernel).Kernel : null;
        }
    }
}
