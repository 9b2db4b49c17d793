/*
 * Routes resource load requests to SingleBundleRequestExecutor instances chosen by config. With
 * SingleResourceBundles set, every request gets a fresh executor that removes itself from the list
 * through the finish callback. Otherwise one executor per config is reused and stays in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssetBundleResourceSource : IResourceSource
{
    private List<SingleBundleRequestExecutor> mBundleRequestExecutors = new List<SingleBundleRequestExecutor>();


    public void Load(ResourceLoaderConfig pConfig, RequestParam pRequestParam)
    {
        SingleBundleRequestExecutor xRequestExecutor = Executor(pConfig);
        xRequestExecutor.RequestLoading(pRequestParam);
    }

    /// <summary>
    /// Executor is called once per parameter, so in single-bundle mode each request in the
    /// collection gets its own executor, while shared mode sends all of them to one.
    /// </summary>
    public void Load(ResourceLoaderConfig pConfig, ICollection<RequestParam> pRequestParams)
    {
        foreach (RequestParam xRequestParam in pRequestParams)
        {
            SingleBundleRequestExecutor xRequestExecutor = Executor(pConfig);
            xRequestExecutor.RequestLoading(xRequestParam);
        }
    }

    public void LoadAll(ResourceLoaderConfig pConfig, Action<UnityEngine.Object> pLoadedResourceAction, Action pLoadedAll)
    {
        SingleBundleRequestExecutor xRequestExecutor = Executor(pConfig);
        xRequestExecutor.RequestLoadingAll(pLoadedResourceAction, pLoadedAll);
    }

    private SingleBundleRequestExecutor Executor(ResourceLoaderConfig pConfig)
    {
        if (pConfig.SingleResourceBundles)
        {
            // Only executors created here get the finish callback, so only per-request executors
            // are ever removed from mBundleRequestExecutors.
            SingleBundleRequestExecutor xRequestExecutor = new SingleBundleRequestExecutor(pConfig, OnBundleRequestExecuterFinish);
            mBundleRequestExecutors.Add(xRequestExecutor);
            return xRequestExecutor;
        }
        else
        {
            // Configs are matched with ==, so a config that is not the same one registered earlier
            // (unless ResourceLoaderConfig overloads ==) creates another shared executor.
            SingleBundleRequestExecutor xRequestExecutor = mBundleRequestExecutors.FirstOrDefault(item => item.Config == pConfig);

            if (xRequestExecutor == null)
            {
                xRequestExecutor = new SingleBundleRequestExecutor(pConfig);
                mBundleRequestExecutors.Add(xRequestExecutor);
            }

            return xRequestExecutor;
        }
    }

    private void OnBundleRequestExecuterFinish(SingleBundleRequestExecutor pExecutor)
    {
        // The Contains check keeps a repeated finish report for the same executor harmless.
        if (mBundleRequestExecutors.Contains(pExecutor))
        {
            mBundleRequestExecutors.Remove(pExecutor);
        }
    }
}
