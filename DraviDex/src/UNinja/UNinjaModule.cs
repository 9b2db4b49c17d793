using System.Collections.Generic;
using Ninject;
using Ninject.Modules;
using Ninject.Planning.Bindings;
using Ninject.Syntax;
using UnityEngine;

namespace UNinja
{
    /// <summary>
    /// A Ninject module on a GameObject. UKernel and ULoader load it; the bindings made in Load go
    /// to the kernel it is loaded into and are removed again when it is unloaded.
    /// </summary>
    public abstract class UNinjaModule : MonoBehaviour, INinjectModule
    {
        #region Private fields

        private readonly List<IBinding> mBindings = new List<IBinding>();

        #endregion

        #region Properties

        public IKernel Kernel { get; private set; }

        public string Name
        {
            get { return GetType().FullName; }
        }

        #endregion

        #region Public methods

        public abstract void Load();

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        public void OnUnload(IKernel kernel)
        {
            foreach (IBinding binding in mBindings)
            {
                kernel.RemoveBinding(binding);
            }
            mBindings.Clear();
            Kernel = null;
        }

        public void OnVerifyRequiredModules()
        {
        }

        #endregion

        #region Protected methods

        protected IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof (T));
            mBindings.Add(binding);
            Kernel.AddBinding(binding);
            return new BindingBuilder<T>(binding, Kernel, typeof (T).Name);
        }

        #endregion
    }
}
