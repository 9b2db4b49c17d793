/*
 * Serves resource requests from one asset bundle, running its coroutines on a hidden,
 * scene-persistent GameObject it creates. Requests are queued in mRequests. The first Loader that
 * finds the bundle Unloaded downloads it. Loaders started during Loading just stop, and their
 * queued request is picked up by the running Loader's loop, which rereads the list count on each
 * pass. Each request is marked Loaded and answered through its callbacks. Once every queued
 * request is Loaded, UnloadBundle empties the queue, unloads the bundle, resets to Unloaded and
 * reports completion to the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SingleBundleRequestExecutor
{
    [SerializeField] public BundleState bundleState;
    public AssetBundle assetBundle;
    private MonoBehaviour mCoroutineRunner;
    public ResourceLoaderConfig Config;
    [SerializeField] public List<RequestParam> mRequests = new List<RequestParam>();

    private Action<SingleBundleRequestExecutor> mExecutionOver;
    public bool UnloadingBundle;
    
    public SingleBundleRequestExecutor(ResourceLoaderConfig pConfig)
    {
        mCoroutineRunner = GetCoroutineRunner();
        Config = pConfig;
    }

    public SingleBundleRequestExecutor(ResourceLoaderConfig pConfig, Action<SingleBundleRequestExecutor> pFinish)
    {
        mCoroutineRunner = GetCoroutineRunner();
        Config = pConfig;
        mExecutionOver = pFinish;
    }

    /// <summary>
    /// Each executor gets its own runner object, hidden from the hierarchy and kept across scene
    /// loads. The added component is the MonoBehaviour that runs the coroutines.
    /// </summary>
    private MonoBehaviour GetCoroutineRunner()
    {
        GameObject go = new GameObject("[Coroutine Runner]");
        GameObject.DontDestroyOnLoad(go);
        go.hideFlags = HideFlags.HideInHierarchy;
        return go.AddComponent<DontDestroyOnLoad>();
    }

    /// <summary>
    /// The load-all request's completion callback is the caller's pLoadedAll, not the executor's
    /// handler; LoadAll calls UnloadBundle itself.
    /// </summary>
    public void RequestLoadingAll(Action<UnityEngine.Object> pLoadedResourceAction, Action pLoadedAll)
    {
        RequestParam mParam = new RequestParam()
        {
            LoadAll = true,
            ActionWhenLoadResource = pLoadedResourceAction,
            OnResourceLoaded = pLoadedAll
        };
        
        mRequests.Add(mParam);
        mCoroutineRunner.StartCoroutine(Loader(mParam));
    }
    
    public void RequestLoading(RequestParam pParam)
    {
        // Appending the executor's handler makes each single-resource answer end with an unload
        // attempt, after the caller's own callbacks.
        pParam.OnResourceLoaded += OnResourceLoaded;
        mRequests.Add(pParam);
        mCoroutineRunner.StartCoroutine(Loader(pParam));
    }

    private void OnResourceLoaded()
    {
        UnloadBundle();
    }

    private IEnumerator Loader(RequestParam pParam)
    {
        // Loaded goes straight to the queue; FailedToLoad only logs and stops.
        switch (bundleState)
        {
            case BundleState.Unloaded:
                bundleState = BundleState.Loading;
                yield return mCoroutineRunner.StartCoroutine(LoadBundle(pParam));
                break;
            case BundleState.Loading:
                yield break;
            case BundleState.Loaded:
                break;
            case BundleState.FailedToLoad:
                Debug.LogError("Failed to load bundle for " + Config.ResourceType);
                yield break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        int mIndex = 0;
        while (mIndex < mRequests.Count)
        {
            RequestParam mRequestParam = mRequests[mIndex];
            if (!mRequestParam.Loaded && !mRequestParam.StartedLoading)
            {
                // Marked before yielding so another Loader scanning the list meanwhile skips this
                // request. Requests are served one at a time because each yield waits for its
                // coroutine.
                mRequestParam.StartedLoading = true;
                if (mRequestParam.LoadAll)    
                    yield return mCoroutineRunner.StartCoroutine(LoadAll(mRequestParam.ActionWhenLoadResource, mRequestParam, mRequestParam.OnResourceLoaded));
                else
                    yield return mCoroutineRunner.StartCoroutine(Load(mRequestParam));
            }

            mIndex++;
        }
    }

    private IEnumerator Load(RequestParam pParam)
    {
        // Without a bundle the request is still marked Loaded and answered, with a response
        // holding only the key.
        if (assetBundle == null)
        {
            Debug.Log("No bundle for " + pParam.ResourceName);
            var response = new ResourceLoadResponse {Key = pParam.ResourceName};
            pParam.Loaded = true;
            if (pParam.Response != null)
            {
                pParam.Response(response);
            }
            
            if (pParam.OnResourceLoaded != null)
            {
                pParam.OnResourceLoaded();
            }
            
            yield break;
        }
        
        // Config.StorageType is the asset type requested from the bundle.
        var mReq = assetBundle.LoadAsync(pParam.ResourceName, Config.StorageType);
        yield return mReq;

        if (mReq.asset == null)
        {
            Debug.Log("Bundle contains no needed asset " + pParam.ResourceName);
            var response = new ResourceLoadResponse {Key = pParam.ResourceName};
            pParam.Loaded = true;
            if (pParam.Response != null)
            {
                pParam.Response(response);
            }
            
            if (pParam.OnResourceLoaded != null)
            {
                pParam.OnResourceLoaded();
            }
            UnloadBundle();
            yield break;
        }
        
        var mResponse = new ResourceLoadResponse()
        { 
            Key = pParam.ResourceName, 
            Resource = mReq.asset,
            Successful = true, 
        };
        
        // Loaded is set before the callbacks, so the UnloadBundle reached through OnResourceLoaded
        // counts this request as done.
        pParam.Loaded = true;
        if (pParam.Response != null)
        {
            pParam.Response(mResponse);
        }
        
        if (pParam.OnResourceLoaded != null)
        {
            pParam.OnResourceLoaded();
        }
    }

    private IEnumerator LoadAll(Action<UnityEngine.Object> pLoadedResourceAction, RequestParam pParam, Action pLoadedAll)
    {
        if (assetBundle == null)
        {
            Debug.Log("You want to load all from assetbundle for " + Config.ResourceType + " but assetbundle is not available at the moment. Im just gonna say that its loded for now");
            pParam.Loaded = true;
            pLoadedAll();
            UnloadBundle();
            yield break;
        }
        
        var mAsync = assetBundle.LoadAllAsync(Config.StorageType, pLoadedResourceAction);
        // Loaded is set in the completion handler, so the bundle stays held until the async
        // load-all ends.
        mAsync.Completed += () =>
        {
            pParam.Loaded = true;
            if (pLoadedAll != null)
            {
                pLoadedAll();
            }
            UnloadBundle();
        };
        // Returns after one frame without waiting for the load-all, so Loader moves on while
        // completion arrives later through the handler.
        yield return null;
    }

    private IEnumerator LoadBundle(RequestParam pParam)
    {
        // The path entry can be null. In bundle-per-resource mode it is unused; otherwise
        // dereferencing it throws inside the try below, and the load is marked failed.
        ResourcePathData mPathData = GetPathdata(Config.ResourceType);
        WWW mRequest = null;

        try
        {
            mRequest = GetBundleLoadRequest(mPathData, pParam);
        }
        catch (Exception e)
        {
            Debug.Log("Failed to load " + Config.ResourceType);
            bundleState = BundleState.FailedToLoad;
        }

        // Also reached after the catch above, since a thrown lookup leaves mRequest null.
        if (mRequest == null)
        {
            Debug.Log("Couldnt get by name " + Config.ResourceType);
            bundleState = BundleState.FailedToLoad;
            yield break;
        }

        // Waits until the WWW download finishes.
        yield return mRequest;

        if (!String.IsNullOrEmpty(mRequest.error))
        {
            Debug.Log("Unable to load " + Config.ResourceType + ". Error : " + mRequest.error);
            bundleState = BundleState.FailedToLoad;
            yield break;
        }

        try
        {
            assetBundle = mRequest.assetBundle;
        }
        catch (Exception e)
        {
            Debug.Log("Unable to load return asset bundle from request ");
            bundleState = BundleState.FailedToLoad;
            yield break;
        }

        bundleState = BundleState.Loaded;
        yield return null;
    }

    private WWW GetBundleLoadRequest(ResourcePathData pathData, RequestParam pParam)
    {
        if (Config.SingleResourceBundles)
        {
            // In bundle-per-resource mode the name comes from the request that triggered the
            // download. For example, type Weapons and resource Katana give
            // "Weapons/Katana.unity3d".
            return GetBundleByName(Config.ResourceType + "/" + pParam.ResourceName + ".unity3d");
        }

        return GetBundleByName(pathData.ResourceBundleName + ".unity3d");
    }

    private void UnloadBundle()
    {
        // All is true for an empty list. Replacing the queue and resetting the state means a later
        // request downloads the bundle again.
        if (mRequests.All(item => item.Loaded))
        {
            mRequests = new List<RequestParam>();
            bundleState = BundleState.Unloaded;
            if (assetBundle != null)
            {
                // Unload(false) frees the bundle but keeps assets already loaded from it alive.
                assetBundle.Unload(false);
            }

            // Without a finish callback the runner object survives and the executor can take new
            // requests.
            if (mExecutionOver != null)
            {
                mExecutionOver(this);
                GameObject.Destroy(mCoroutineRunner.gameObject);
            }
        }
    }
    
    
    
    private ResourcePathData GetPathdata(ResourceType pResourceType)
    {
        var mResourcePaths = ScriptableHolderRootInitializer.ScriptableHolderRoot.GetScriptableHolder<ResourcePaths>() as ResourcePaths;
        if (mResourcePaths == null)
        {
            Debug.Log("Unable to get resource paths ");
            return null;
        }

        // Returns the first path entry whose type matches, or null when none does or the holder is
        // missing.
        return mResourcePaths.resourcePathDatas.FirstOrDefault(item => item.ResourceTypePath == pResourceType);
    }

    private WWW GetBundleByName(string pName)
    {
        try
        {
            // An exception here is only logged. The second call below builds the URL actually
            // used, and its exception goes to LoadBundle's catch.
            AssetBundleLoader.GetAssetBundleURL(pName);
        }
        catch (Exception e)
        {
            Debug.LogError("Could not find a bundle by name. Bundle name: " + pName + "\n" + e.Message);
        }
        return new WWW(AssetBundleLoader.GetAssetBundleURL(pName));
    }
}
