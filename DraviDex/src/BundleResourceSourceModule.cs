/*
 * Binds IResourceSource to an AssetBundleResourceSource built by Create, shared as a singleton
 * within the kernel.
 */
using Ninject.Activation;
using UNinja;
using UnityEngine;

public class BundleResourceSourceModule : UNinjaModule
{
    public override void Load()
    {
        Bind<IResourceSource>().ToMethod(Create).InSingletonScope();
    }

    private IResourceSource Create(IContext pContext)
    {
        return new AssetBundleResourceSource();
    }
}
