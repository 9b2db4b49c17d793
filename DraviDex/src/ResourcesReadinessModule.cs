/*
 * Ninject module that binds IResourcesReadiness to the inspector-assigned ResourcesReadiness
 * instance as a single constant.
 */
using Ninject;
using Ninject.Modules;
using UNinja;


public class ResourcesReadinessModule : UNinjaModule
{
    public ResourcesReadiness resourcesReadiness;

    public override void Load()
    {
        Bind<IResourcesReadiness>()
            .ToConstant<ResourcesReadiness>(resourcesReadiness)
            .InSingletonScope();
    }
}
