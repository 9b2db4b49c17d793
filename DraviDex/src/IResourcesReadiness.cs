using System;
using System.Reactive.Subjects;

public interface IResourcesReadiness
{
    /// <summary>
    /// Returns true if all resources are loaded
    /// </summary>
    bool Ready(int pResourceLayer);

    /// <summary>
    /// A plain settable delegate, so assigning it replaces any earlier handler.
    /// </summary>
    Action<int> OnReady { get; set; }

    Subject<ResourceLayerProgressTuple> LoadingProgress { get; }
}
