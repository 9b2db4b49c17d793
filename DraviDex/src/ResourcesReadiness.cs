/*
 * Aggregates readiness across the ResourceLoaderBase components under its GameObject. Each
 * loader's OnResourceLayerReady pushes a progress value for that layer to LoadingProgress. Once
 * every loader reports the layer ready, OnReady is invoked.
 */
using System;
using System.Linq;
using Ninject;
using UnityEngine;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;

public class ResourcesReadiness : MonoBehaviour, IResourcesReadiness
{
    private ResourceLoaderBase[] mLoaders;

    public Action<int> OnReady { get; set; }

    public Subject<ResourceLayerProgressTuple> LoadingProgress
    {
        get { return mLoadingProgress; }
    }

    private readonly Subject<ResourceLayerProgressTuple> mLoadingProgress = new Subject<ResourceLayerProgressTuple>();

    void Awake()
    {
        mLoaders = gameObject.GetComponentsInChildren<ResourceLoaderBase>();
        mLoaders.ForEach(item => item.OnResourceLayerReady += ItemOnOnResourceLayerReady);
    }

    private void ItemOnOnResourceLayerReady(int pResourceLayer)
    {
        // Progress is the share of loaders ready for the layer, e.g. 3 of 4 gives 0.75, and 1 when
        // all are ready.
        var lProgress = Ready(pResourceLayer) ? 1 : mLoaders.Sum(item => item.ResourcesReady(pResourceLayer) ? 1 : 0) / (float)mLoaders.Length;
        mLoadingProgress.OnNext(new ResourceLayerProgressTuple { Layer = pResourceLayer, Progress = lProgress });
        if (Ready(pResourceLayer))
        {
            Debug.Log("All resources ready for layer " + pResourceLayer);
            if (OnReady != null)
                OnReady(pResourceLayer);
        }
    }

    public bool Ready(int pResourceLayer)
    {
        // Before Awake has collected the loaders, every layer counts as ready.
        if (mLoaders == null)
        {
            Debug.Log("No loaders yet");
            return true;
        }
        return mLoaders.All(a => a.ResourcesReady(pResourceLayer));
    }
}

public class ResourceLayerProgressTuple
{
    public int Layer;

    public float Progress;
}
