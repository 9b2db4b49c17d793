// Stand-in for the Ninject adapter of CommonServiceLocator (CommonServiceLocator.NinjectAdapter), which is
// not served here: an IServiceLocator of the real CommonServiceLocator package whose instances come from a
// Ninject kernel.
using System;
using System.Collections.Generic;
using Ninject;

namespace CommonServiceLocator.NinjectAdapter
{
	public class NinjectServiceLocator : ServiceLocatorImplBase
	{
		public NinjectServiceLocator(IKernel kernel)
		{
			Kernel = kernel;
		}

		public IKernel Kernel { get; private set; }

		protected override object DoGetInstance(Type serviceType, string key)
		{
			return key == null ? Kernel.Get(serviceType) : Kernel.Get(serviceType, key);
		}

		protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
		{
			return Kernel.GetAll(serviceType);
		}
	}
}
