/*
 * Selects one of several kernel holders by index and exposes the kernel of the selected holder.
 */
using System.Linq;
using System.Collections.Generic;
using Ninject;
using UnityEngine;

namespace UNinja
{
    public class UKernelSwitch : UHaveKernel
    {
        #region Public fields

        public List<UHaveKernel> kernels;

        /// <summary>
        /// Specifies the currrent position of kernel in kernel list.
        /// </summary>
        public int index = 0;

        #endregion

        #region Overrided methods

        protected override IKernel KernelInstance
        {
            get
            {
                // An index past the end logs an error and falls back to the last entry. Example:
                // with three holders and index 5, the third holder's kernel is returned.
                if (index >= kernels.Count)
                {
                    Debug.LogError("You are trying to get kernel with out of range index. The last kernel will be used instead");
                    return kernels.LastOrDefault().GetKernel();
                }
                return kernels[index].GetKernel();
            }
        }

        #endregion
    }
}
