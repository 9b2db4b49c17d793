/*
 * Binds IResourceSource to a singleton EditorResourceSource built by Create.
 */
using Ninject.Activation;
using UNinja;
using UnityEngine;

public class EditorResourceSourceModule : UNinjaModule
{
    public override void Load()
    {
        Bind<IResourceSource>().ToMethod(Create).InSingletonScope();
    }

    private IResourceSource Create(IContext pContext)
    {
        return new EditorResourceSource();
    }
}
