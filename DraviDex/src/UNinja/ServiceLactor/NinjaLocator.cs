/*
 * Unity component that gives each instance its own service locator and makes the most recently
 * enabled one ServiceLocator.Current. The static constructor points the common locator provider at
 * GetActiveServiceLocator, which falls back to a shared default locator when none is active.
 * OnEnable pushes the current locator onto a static history and activates this instance; OnDisable
 * pops the history to restore the previous locator, or only removes this instance's entry if
 * another one is active. Instance locators resolve through this component's kernel, the default
 * one through UKernel.Locator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

using CommonServiceLocator;

using CommonServiceLocator.NinjectAdapter;
using Debug = UnityEngine.Debug;

namespace UNinja.ServiceLactor
{
    /// <seealso href="http://msdn.microsoft.com/en-us/library/dn178463(v=pandp.30).aspx">
    /// Service Locator Pattern
    /// </seealso>
    public class NinjaLocator : UKernelReference
    {
        #region Fields

        /// <summary>
        /// Stack of locators that were current before each activation; its last entry is the one
        /// restored when the active instance is disabled.
        /// </summary>
        private static readonly List<IServiceLocator> History;

        #endregion

        #region Constructors

        public NinjaLocator()
        {
            // empty constructor
        }

        /// <summary>
        /// Initializes the <see cref="NinjaLocator" /> class. 
        /// </summary>
        [DebuggerStepThrough]
        static NinjaLocator()
        {
            History = new List<IServiceLocator>();
            // From here on ServiceLocator.Current is whatever GetActiveServiceLocator returns at
            // the moment it is read.
            ServiceLocator.SetLocatorProvider(GetActiveServiceLocator);
        }

        #endregion

        #region Properties

        private static IServiceLocator DefaultLocator
        {
            get;
            set;
        }

        public static IServiceLocator ActiveLocator
        {
            get;
            private set;
        }

        [DebuggerStepThrough]
        private static IServiceLocator GetActiveServiceLocator()
        {
            return ActiveLocator ?? DefaultLocator;
        }

        public IServiceLocator Locator
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        public override void Awake()
        {
            if (DefaultLocator == null)
            {
                // Built once across all instances, the first time any NinjaLocator wakes, and
                // shared from then on.
                DefaultLocator = new NinjectServiceLocator(new StaticKernel());
            }

            // Resolution goes through this component's Kernel via FakeKernel, so lookups follow
            // whichever kernel this instance exposes.
            Locator = new NinjectServiceLocator(new FakeKernel(this));

            base.Awake();
        }

        public virtual void OnEnable()
        {
            try
            {
                // A failure while reading the current locator is swallowed so activation still
                // proceeds; nothing is pushed in that case.
                History.Add(ServiceLocator.Current);
            }
            catch
            {
            }

            ActiveLocator = Locator;
        }

        /// <summary>
        /// Example: enabling A then B leaves history [default, A] with B active; disabling B
        /// restores A with history [default]; disabling A then restores default with an empty
        /// history. Disabling A while B is active only removes A's entry.
        /// </summary>
        public void OnDisable()
        {
            // different instance
            if (!ReferenceEquals(ActiveLocator, Locator))
            {
                // remove from history
                History.Remove(Locator);
            }
            else
            {
                // get last history instance, and take it off the history
                ActiveLocator = History.LastOrDefault();
                // The guard covers an empty history, where ActiveLocator has just become null and
                // GetActiveServiceLocator falls back to the default locator.
                if (History.Count > 0)
                {
                    History.RemoveAt(History.Count - 1);
                }
            }
        }

        #endregion

        #region Overrides

        private class FakeKernel : StandardKernel
        {
            private readonly IHaveKernel mProvider;

            public FakeKernel(IHaveKernel provider)
                : base(new UNinjaSettings())
            {
                // runtime exception is better.
                if (provider == null)
                {
                    throw new ArgumentNullException("provider", "The provider is NULL!");
                }

                mProvider = provider;
            }

            protected override IKernel KernelInstance
            {
                get
                {
                    // The base kernel is used only while mProvider is still unset.
                    return mProvider != null ? mProvider.Kernel : base.KernelInstance;
                }
            }

            /// <summary>
            /// Every request is redirected to the provider's kernel, so bindings made on this
            /// kernel itself are bypassed.
            /// </summary>
            public override IEnumerable<object> Resolve(Ninject.Activation.IRequest request)
            {
                return KernelInstance.Resolve(request);
            }
        }

        private class StaticKernel : StandardKernel
        {
            public StaticKernel()
                : base(new UNinjaSettings())
            {
                // We do not need to accomodate other kernels in the static class.
                // If we wish to use default Ninject rules we need to use the default
                // StandardKernel.
            }

            protected override IKernel KernelInstance
            {
                get
                {
                    // UKernel.Locator is read on each access, so a change there is picked up by
                    // the default locator.
                    return UKernel.Locator;
                }
            }

            public override IEnumerable<object> Resolve(Ninject.Activation.IRequest request)
            {
                return KernelInstance.Resolve(request);
            }
        }

        #endregion
    }

}
