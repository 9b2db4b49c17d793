/*
 * While enabled, listens for LevelEvents.OnLevelAborted and passes its game object to
 * DynamicObject.Destroy, which calls preDestroyer or destroys the object.
 */
using System;
using UnityEngine;

public class DynamicResource : MonoBehaviour
{
    public bool Reused;
    /// <summary>
    /// Spawn in DynamicResourceLoader sets this to its DeSpawn, so calling it returns the object to
    /// its pool.
    /// </summary>
    public PreDestoyer preDestroyer;

    public void OnEnable()
    {
        LevelEvents.OnLevelAborted += StaticLevelInteractionsOnOnLevelFinish;
    }

    /// <summary>
    /// Unsubscribing on disable keeps pooled, inactive objects from reacting to a level abort.
    /// </summary>
    public void OnDisable()
    {
        LevelEvents.OnLevelAborted -= StaticLevelInteractionsOnOnLevelFinish;
    }

    private void StaticLevelInteractionsOnOnLevelFinish(object sender, EventArgs eventArgs)
    {
        DynamicObject.Destroy(this.gameObject);
    }
}
