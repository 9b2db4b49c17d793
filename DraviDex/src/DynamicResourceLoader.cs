/*
 * Pools inactive clones of one prefab. Populate adds deactivated clones carrying a
 * DynamicResource, Spawn pops one (creating one if the stack is empty), places and activates it,
 * and wires its preDestroyer to DeSpawn. DeSpawn either deactivates and pushes the object back or,
 * once Destroyed is set, destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DynamicResourceLoader
{
    [ViewField]
    public string Identifier { get; private set; }

    [ViewField]
    public GameObject Resource { get; private set; }

    [ViewField]
    [SerializeField]
    private Stack<GameObject> GameObjects = new Stack<GameObject>();

    public bool Destroyed;

    public DynamicResourceLoader(string pIdentifier, GameObject pGameObject)
    {
        Identifier = pIdentifier;
        Resource = pGameObject;
    }

    public void Populate(int pAmount = 1)
    {
        for (int i = 0; i < pAmount; i++)
        {
            GameObject xGameObject = UnityEngine.Object.Instantiate(Resource) as GameObject;
            // A null result ends the loop early, so fewer than pAmount clones may be added.
            if (xGameObject == null)
            {
                return;
            }
            DynamicResource xDynamicResource = xGameObject.AddComponent<DynamicResource>();
            xDynamicResource.Reused = true;
            xGameObject.SetActive(false);
            GameObjects.Push(xGameObject);
        }
    }

    public GameObject Spawn(Vector3 pPosition, Quaternion pRotation)
    {
        if (GameObjects.Count <= 0)
        {
            // Adds a single clone only when the pool is empty, so the pool grows by one per spawn
            // under demand.
            Populate();
        }
        GameObject xGameObject = GameObjects.Pop();
        if (xGameObject == null)
        {
            return null;
        }
        DynamicResource xDynamicResource = xGameObject.GetComponent<DynamicResource>();
        // Objects pushed by DeSpawn may not come from Populate, so the component is added if
        // absent.
        if (xDynamicResource == null)
        {
            xDynamicResource = xGameObject.AddComponent<DynamicResource>();
        }
        xDynamicResource.transform.position = pPosition;
        xDynamicResource.transform.rotation = pRotation;
        xGameObject.SetActive(true);
        // Assigned on every spawn, so a recycled object always returns to this loader.
        xDynamicResource.preDestroyer = DeSpawn;
        return xGameObject;
    }

    private void DeSpawn(GameObject pGameObject)
    {
        if (Destroyed)
        {
            UnityEngine.Object.Destroy(pGameObject);
        }
        else
        {
            pGameObject.SetActive(false);
            GameObjects.Push(pGameObject);
        }
    }

    /// <summary>
    /// Destroys only the pooled inactive clones; spawned objects stay alive and later pass through
    /// DeSpawn.
    /// </summary>
    public void DeleteContents()
    {
        while (GameObjects.Count > 0)
        {
            UnityEngine.Object.Destroy(GameObjects.Pop());
        }
        Resource = null;
        GC.Collect();
    }
}
