/*
 * Pre-instantiates the resources listed in the Inspector through the manager held by
 * StaticResourceManager, handling one entry per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreInstantiator : MonoBehaviour
{
    [Serializable]
    public class InstantiateEntry
    {
        public ResourceType resourceType;
        public string resourceName = string.Empty;
        public bool instantiateAllOfType;
        public int amount;
    }

    [SerializeField]
    public List<InstantiateEntry> Instantiables = new List<InstantiateEntry>();

    void Start()
    {
        // Running as a coroutine keeps the work spread across frames. NewResourceManager has
        // already registered in Awake by the time Start runs.
        StartCoroutine(Preinstantiate());
    }

    private IEnumerator Preinstantiate()
    {
        foreach (var mInstantiateEntry in Instantiables)
        {
            // Waiting for the end of the frame before each entry means no single frame
            // instantiates more than one entry's copies.
            yield return new WaitForEndOfFrame();
            StaticResourceManager.ResourceManager.PreInstantiate(mInstantiateEntry.resourceType, mInstantiateEntry.resourceName, mInstantiateEntry.instantiateAllOfType, mInstantiateEntry.amount);
        }
        yield return null;
    }
}
