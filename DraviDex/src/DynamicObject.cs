using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The last instance to run Awake must be in the scene for timed pooled destroys; each runs on the
/// pooled object itself, so a despawn before its time ends it.
/// </summary>
public class DynamicObject : MonoBehaviour
{
    private static DynamicObject mDynamicObject;

    private static DynamicObject Instance
    {
        get
        {
            if (mDynamicObject == null)
            {
                Debug.Log(string.Format("{0} component was not registered. Please place {0} component on any gameobject", typeof(DynamicObject).Name));
            }
            return mDynamicObject;
        }
    }

    void Awake()
    {
        mDynamicObject = this;
    }

    private IEnumerator Destructor(DynamicResource pResource, float pTime)
    {
        // Delays under 0.01 seconds run in the same frame without yielding.
        if (Math.Abs(pTime) > 0.01f)
        {
            yield return new WaitForSeconds(pTime);
        }
        if (pResource != null)
        {
            try
            {
                // Pooled objects are deactivated through their pre-destroyer instead of being
                // destroyed.
                pResource.preDestroyer(pResource.gameObject);
            }
            catch (Exception)
            {
                Debug.Log("Unable to call dynamic object predestroyer on " + base.gameObject);
            }
        }
    }

    public static void Destroy(GameObject pGameObject, float pTime = 0.0f)
    {
        // Inactive objects are ignored, so an already despawned pooled object is never returned
        // twice.
        if (pGameObject == null || !pGameObject.activeSelf)
        {
            return;
        }
        DynamicResource xDynamicResource = pGameObject.GetComponent<DynamicResource>();
        if (xDynamicResource != null)
        {
            xDynamicResource.StartCoroutine(Instance.Destructor(xDynamicResource, pTime));
        }
        else
        {
            UnityEngine.Object.Destroy(pGameObject, pTime);
        }
    }
}
