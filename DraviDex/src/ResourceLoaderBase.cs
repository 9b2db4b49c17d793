/*
 * Holds one resource type's assets in ObjectStorage keyed by lowercased name, and spawns or
 * pre-instantiates them through a DynamicResourceLoadingManager. In Start it either loads the
 * whole set through Queue.LoadAll or issues a LoadResource request for each configured start key.
 * LoadResource answers at once for stored keys, merges callbacks for a key already in flight, and
 * otherwise asks Queue to load it. OnLoadedFromSource stores the result, fires the callbacks and
 * rechecks readiness. Once a level has no pending requests and Init reports it proceeded,
 * OnResourceLayerReady is raised with that level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using UnityEngine;

[Serializable]
public class ResourceLoaderBase : MonoBehaviour
{
    public delegate void ResourceLayerReady(int pReadinessLevel);

    /// <summary>
    /// Raised only when ResourcesReady holds for the level; ResourcesReadiness subscribes to it in
    /// its Awake.
    /// </summary>
    public event ResourceLayerReady OnResourceLayerReady;

    [ViewField]
    [SerializeField]
    public DynamicResourceLoadingManager dynamicResourceLoadingManager = new DynamicResourceLoadingManager(true);

    public ResourceLoaderConfig Config;

    public InitialLoadConfig Init;

    /// <summary>
    /// Every method here that adds an entry lowercases the key, and every lookup lowercases its
    /// argument to match.
    /// </summary>
    public List<LoadedResource> ObjectStorage = new List<LoadedResource>();

    [SerializeField]
    public List<ResourceLoadRequest> LoadRequests = new List<ResourceLoadRequest>();

    /// <summary>
    /// Must be assigned before Start, which calls it on both load paths.
    /// </summary>
    public IResourceSource Queue { get; set; }

    public IResourcesReadiness ResourcesReadiness { get; set; }

    public UnityEngine.Object Spawn(string pResourceKey,Vector3 pVector3, Quaternion pQuaternion)
    {
        // A null or empty key logs and returns null. An unknown key returns null without a log,
        // and a stored object must be a GameObject for the cast.
        if (string.IsNullOrEmpty(pResourceKey))
        {
            Debug.Log("Resource loader is asked to spawn a resource with empty name. Ignoring.");
            return null;
        }

        pResourceKey = pResourceKey.ToLower();
        var result = GetByKey(pResourceKey);
        return result != null ? dynamicResourceLoadingManager.Spawn(result.Key, (GameObject)result.LoadedObject, pVector3, pQuaternion) : null;

    }

    public UnityEngine.Object Spawn(GameObject pGameObject, Vector3 pVector3, Quaternion pQuaternion)
    {
        // On first use, stores pGameObject under its lowercased name. Later calls with any object
        // of the same name spawn the stored one instead.
        var lKey = pGameObject.name.ToLower();
        var lObject = GetByKey(lKey);
        if (lObject == null)
        {
            lObject = new LoadedResource {Key = lKey, LoadedObject = pGameObject};
            ObjectStorage.Add(lObject);
        }
        return dynamicResourceLoadingManager.Spawn(lObject.Key, (GameObject)lObject.LoadedObject, pVector3, pQuaternion);
    }

    public UnityEngine.Object GetResource(string pResourceKey)
    {
        pResourceKey = pResourceKey.ToLower();
        var result = GetByKey(pResourceKey);
        // A miss logs the key and this loader's type, then returns null.
        if (result == null)
        {
            Debug.Log("Unable to find resource by key " + pResourceKey + ". Resouce type " + Config.ResourceType);
            return null;
        }
        return result.LoadedObject;
    }

    public void PreInstantiate(string pResourceKey, int pAmount)
    {
        // Does nothing when the key is not stored.
        var lObject = GetByKey(pResourceKey);
        if (lObject != null)
            dynamicResourceLoadingManager.PreInstantiate(pResourceKey, (GameObject)lObject.LoadedObject, pAmount);
    }

    public void PreInstantiate(int pAmount)
    {
        foreach (var lLoadedResource in ObjectStorage)
            dynamicResourceLoadingManager.PreInstantiate(lLoadedResource.Key, (GameObject)lLoadedResource.LoadedObject, pAmount);
    }

    void Start()
    {
        // Only ResourcesReadiness is fetched here; Queue has to be set already.
        ResourcesReadiness = UNinja.UKernel.Locator.Get<IResourcesReadiness>();

        if (Init.LoadWholeBunbleAtStart)
        {
            // Each object Queue delivers goes to OnAsyncLoaded, and LoadedAllOnStart marks the
            // bundle loaded and checks readiness.
            Queue.LoadAll(Config, OnAsyncLoaded, LoadedAllOnStart);
        }
        else
        {
            // Each start key becomes a request. Its OnDone marks the matching start entry as
            // Proceeded, comparing names case-insensitively, whether or not the load succeeded.
            var lRequests = Init.LoadKeysAtStart.Select(mKey => new ResourceLoadRequest
            {
                Key = mKey.ResourceName,
                OnDone = (s, b) =>
                {
                    var lInitialLoadEntry = Init.LoadKeysAtStart.FirstOrDefault(item => item.ResourceName.ToLower() == s.ToLower());
                    if (lInitialLoadEntry != null)
                        lInitialLoadEntry.Proceeded = true;
                },
                resourceType = Config.ResourceType,
                resourceLoadImportance = mKey.resourceLoadImportance
            });

            // Materializes the lazy Select once, so each request object is created a single time
            // before LoadResource stores it.
            var lArrayRequests = lRequests as ResourceLoadRequest[] ?? lRequests.ToArray();
            foreach (var lRequest in lArrayRequests)
            {
                LoadResource(lRequest);
            }
        }
    }

    /// <summary>
    /// Level n is ready when no pending request has importance n and Init reports layer n as
    /// proceeded. For example, one unanswered request of importance 1 keeps ResourcesReady(1) false
    /// whatever Init says.
    /// </summary>
    public bool ResourcesReady(int pReadinessLevel)
    {
        return LoadRequests.All(item => item.resourceLoadImportance != (ResourceLoadImportance)pReadinessLevel) && Init.ProceededForLayer(pReadinessLevel);
    }

    private void LoadedAllOnStart()
    {
        Init.WholeBundleLoaded = true;
        // Reports readiness at the importance level configured in Init, the only level the
        // whole-bundle path covers.
        ProceededSomething((int)Init.resourceLoadImportance, "All");
    }

    private void ProceededSomething(int pReadinessLevel, string pKey)
    {
        if (!ResourcesReady(pReadinessLevel)) return;
        if (OnResourceLayerReady != null)
            OnResourceLayerReady(pReadinessLevel);
    }

    /// <summary>
    /// Unity calls this after a level loads. Pooled instances are told first, then
    /// FreeOnLevelChange entries leave storage and unreferenced assets are unloaded.
    /// </summary>
    void OnLevelWasLoaded(int pLevelNumber)
    {
        dynamicResourceLoadingManager.LevelChanged();
        // Copying with ToList lets entries be removed from ObjectStorage without altering the
        // sequence being enumerated.
        var lObjectsToDestroy = ObjectStorage.Where(item => item.FreeOnLevelChange).ToList();
        foreach (var lLoadedResource in lObjectsToDestroy)
        {
            ObjectStorage.Remove(lLoadedResource);
        }
        Resources.UnloadUnusedAssets();
    }

    public void AddResourceToStorage(UnityEngine.Object pObject, string pName, bool pDestroyOnLoad)
    {
        // If a key already exists (compared lowercased), it keeps its first object and the new one
        // is ignored.
        if(ObjectStorage.Any(item => item.Key == pName.ToLower())) return; 
        var lLoadedResource = new LoadedResource
            {
                Key = pName.ToLower(),
                LoadedObject = pObject,
                FreeOnLevelChange = pDestroyOnLoad
            };
        ObjectStorage.Add(lLoadedResource);
    }

    public void LoadResource(ResourceLoadRequest pRequest)
    {
        // An already stored key reports success immediately and queues nothing.
        if (ObjectStorage.Any(item => item.Key.ToLower() == pRequest.Key.ToLower()))
        {
            pRequest.OnDone(pRequest.Key, true);
            return;
        }

        var lRequest = LoadRequests.FirstOrDefault(item => item.Key.ToLower() == pRequest.Key.ToLower());
        // If the same key is already in flight, this caller's OnDone is chained onto the pending
        // request, so one load answers both callers.
        if (lRequest != null)
        {
            lRequest.OnDone += pRequest.OnDone;
            return;
        }
        LoadRequests.Add(pRequest);
        var lRequestParam = new RequestParam { ResourceName = pRequest.Key, Response = OnLoadedFromSource };
        Queue.Load(Config, lRequestParam);
    }

    public void UnloadFromStorage(string pResourceName)
    {
        // Null or empty names are ignored.
        if (string.IsNullOrEmpty(pResourceName))
            return;

        dynamicResourceLoadingManager.DeleteContent(pResourceName.ToLower());

        var lResource = ObjectStorage.FirstOrDefault(item => item.Key == pResourceName.ToLower());
        if (lResource != null)
            ObjectStorage.Remove(lResource);

        // Unloading runs asynchronously; FreeOnAsync waits for it to finish before forcing a
        // garbage collection.
        StartCoroutine(FreeOnAsync(Resources.UnloadUnusedAssets()));
    }

    private LoadedResource GetByKey(string pResourceKey)
    {
        return ObjectStorage.FirstOrDefault(item => item.Key == pResourceKey.ToLower());
    }

    /// <summary>
    /// Finds the pending request by exact key, and a successful result is stored under the
    /// lowercased key unless already present. OnDone runs while the request is still listed, and
    /// failures also reach it with false. The request is then removed and its importance level
    /// rechecked.
    /// </summary>
    private void OnLoadedFromSource(ResourceLoadResponse pResponse)
    {
        var lRequest = LoadRequests.FirstOrDefault(item => item.Key == pResponse.Key);
        if (pResponse.Successful)
        {
            var lLoadedResource = ObjectStorage.FirstOrDefault(item => item.Key == pResponse.Key);
            if (lLoadedResource == null)
            {
                lLoadedResource = new LoadedResource { Key = pResponse.Key.ToLower(), LoadedObject = pResponse.Resource };
                ObjectStorage.Add(lLoadedResource);
            }
            else
                Debug.Log("Strange, but resource was already present.");
        }

        if (lRequest.OnDone == null) return;
        lRequest.OnDone(pResponse.Key, pResponse.Successful);
        LoadRequests.Remove(lRequest);
        ProceededSomething((int)lRequest.resourceLoadImportance, pResponse.Key);
    }

    private void OnAsyncLoaded(UnityEngine.Object pObject)
    {
        // Keys each object by its lowercased asset name; an object whose name is already stored is
        // skipped.
        var lObjectContained = ObjectStorage.FirstOrDefault(item => item.Key == pObject.name.ToLower());
        if (lObjectContained == null)
            ObjectStorage.Add(new LoadedResource { Key = pObject.name.ToLower(), LoadedObject = pObject });
    }

    private IEnumerator FreeOnAsync(AsyncOperation pAsyncOperation)
    {
        // Yielding the AsyncOperation resumes the coroutine once Resources.UnloadUnusedAssets has
        // finished.
        yield return pAsyncOperation;
        GC.Collect();
    }
}
