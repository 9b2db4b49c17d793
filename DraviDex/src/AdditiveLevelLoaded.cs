using UnityEngine;

/// <summary>
/// Flags that an additive scene has finished loading.
/// </summary>
public class AdditiveLevelLoaded : MonoBehaviour 
{
    // Use this for initialization
    void Awake ()
	{
	    LoadAdditive.AdditiveSceneLoaded = true;
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
