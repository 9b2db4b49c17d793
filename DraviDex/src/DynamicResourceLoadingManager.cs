/*
 * Keeps one object pool per identifier and sends spawning, pre-instantiation and deletion to it.
 * Spawn and PreInstantiate create a pool the first time an identifier is seen; the GameObject
 * argument is used only then, so later calls with the same identifier keep the first prefab.
 * LevelChanged empties every pool when the constructor flag allows it, and DeleteContent removes
 * one pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class DynamicResourceLoadingManager
{
    [SerializeField]
    [ViewField]
    private List<DynamicResourceLoader> DynamicResources = new List<DynamicResourceLoader>();
    /// <summary>
    /// Fixed at construction; when false, LevelChanged does nothing and pools survive level
    /// changes.
    /// </summary>
    private bool mDestroyOnLevelChange;

    public DynamicResourceLoadingManager(bool pDestroyOnLevelChange)
    {
        mDestroyOnLevelChange = pDestroyOnLevelChange;
    }

    public GameObject Spawn(string pIdentifier, GameObject pGameObject, Vector3 pPosition, Quaternion pRotation)
    {
        // Identifiers are compared with string ==, so "Enemy" and "enemy" get separate pools.
        DynamicResourceLoader xDynamicResourceLoader = DynamicResources.FirstOrDefault(item => item.Identifier == pIdentifier);
        if (xDynamicResourceLoader == null)
        {
            xDynamicResourceLoader = new DynamicResourceLoader(pIdentifier, pGameObject);
            DynamicResources.Add(xDynamicResourceLoader);
        }
        return xDynamicResourceLoader.Spawn(pPosition, pRotation);
    }

    public void PreInstantiate(string pIdentifier, GameObject pGameObject, int pAmount)
    {
        DynamicResourceLoader xDynamicResourceLoader = DynamicResources.FirstOrDefault(item => item.Identifier == pIdentifier);
        if (xDynamicResourceLoader == null)
        {
            xDynamicResourceLoader = new DynamicResourceLoader(pIdentifier, pGameObject);
            DynamicResources.Add(xDynamicResourceLoader);
        }
        // An amount of zero or less still registers the loader but adds no instances.
        xDynamicResourceLoader.Populate(pAmount);
    }

    /// <summary>
    /// Clears the pools without setting Destroyed, so live instances can still push into a
    /// discarded pool.
    /// </summary>
    public void LevelChanged()
    {
        if (mDestroyOnLevelChange)
        {
            foreach (DynamicResourceLoader dynamicResource in DynamicResources)
            {
                dynamicResource.DeleteContents();
            }
            DynamicResources = new List<DynamicResourceLoader>();
        }
    }

    public void DeleteContent(string pName)
    {
        DynamicResourceLoader xDynamicResourceLoader = DynamicResources.FirstOrDefault(item => item.Identifier == pName);
        if (xDynamicResourceLoader != null)
        {
            xDynamicResourceLoader.DeleteContents();
            // Flags the loader so that spawned instances still out get destroyed rather than
            // pushed back.
            xDynamicResourceLoader.Destroyed = true;
            // A later Spawn with this identifier builds a fresh loader from the prefab passed
            // then.
            DynamicResources.Remove(xDynamicResourceLoader);
        }
    }
}
