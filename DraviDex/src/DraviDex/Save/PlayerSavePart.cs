using DraviDex.Save;
using Ninject;
using BRARIMEX.Utils.Extensions;
using UNinja;
using UnityEngine;

namespace DraviDex.Save
{
    /// <summary>
    /// Base for save parts that read and write the player's save data through objects resolved from
    /// a Ninject kernel found on this GameObject or its ancestors.
    /// </summary>
    public abstract class PlayerSavePart : SavePart<IPlayerSaveData>
    {
        /// <summary>
        /// The kernel gameobject. 'Friendly' bridge to GameObject-based Ninject.
        /// </summary>
        public UHaveKernel kernelObject;

        protected PlayerSavePart()
        {
        }

        /// <summary>
        /// Gets the Ninject IKernel object.
        /// </summary>
        public IKernel Kernel
        {
            get { return kernelObject.GetKernel(); }
        }

        public override void Awake()
        {
            base.Awake();

            // A kernel assigned in the inspector wins; only when none is set is the hierarchy
            // searched upward.
            if (kernelObject == null)
            {
                kernelObject = this.GetComponentUpwards<UHaveKernel>();
            }
        }
    }
}
