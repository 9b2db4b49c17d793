using System.Collections;
using UnityEngine;

/// <summary>
/// This script is responsible for delayed loading of additive scene
/// (because the level doesnt instantiate it itself)
/// Script that is added to every  level and must be excluded from every
/// level prefabs before being copied to bundle scripts folder
/// </summary>

public class LoadAdditive: MonoBehaviour
{
    /// <summary>
    /// The static flag makes sure the additive scene is requested only once, even though every
    /// level contains this script.
    /// </summary>
    public static bool AdditiveSceneLoaded = false;
    private void Start()
    {
        if(AdditiveSceneLoaded)
            return;
        AdditiveSceneLoaded = true;
        StartCoroutine(LevelOperations.LoadSceneAsyncAdditive("AdditiveScene", OnAdditiveSceneLoaded));             
    }
    
    /// <summary>
    /// After the additive scene loads, the game moves straight to the level named "Main Menu".
    /// </summary>
    private void OnAdditiveSceneLoaded(bool loaded)
    {
        if(loaded)
            LevelOperations.ChangeLevel("Main Menu");
        else
        {
            Debug.LogError("Failed to load additive scene");
        }
    }

    IEnumerator LoadCallback(bool status)
    {
        yield return new WaitForSeconds(0.5f);
        OnAdditiveSceneLoaded(status);
    }
}
