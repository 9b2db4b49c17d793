/*
 * One-shot scene pass that adds a `ShaderUpdate` component to every mesh renderer whose shared
 * material uses a shader named in `NeededMeshes`. Ticking `FindNonStandartMeshes` starts the pass
 * on the next `Update`, and the flag is cleared again. `ExecuteInEditMode` lets this also work
 * from the inspector outside play mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class MassMeshUpdater : MonoBehaviour
{

    public bool FindNonStandartMeshes;

    [SerializeField]
    public List<string> NeededMeshes = new List<string>();

    void Start () { 
       
    }
	
	void Update ()
	{
        if (FindNonStandartMeshes)
        {
            // Cleared before the pass so that each tick of the flag runs it once.
            FindNonStandartMeshes = false;
            FixNonStandartMeshes();
        }
	}


    public void FixNonStandartMeshes()
    {

        var objects = FindObjectsOfType(typeof(GameObject));


        foreach (var o in objects)
        {
            var gameObject = o as GameObject;
            if (gameObject == null)
            {
                break;
            }
            // Each object's renderers are scanned, including those of its children, so the same
            // renderer can be seen more than once.
            var children = gameObject.GetComponentsInChildren<MeshRenderer>();

            foreach (var c in children)
            {
                if (c.sharedMaterial != null && NeededMeshes.Contains(c.sharedMaterial.shader.name))
                {
                    // This check keeps repeated visits from adding a second `ShaderUpdate`.
                    if (c.gameObject.GetComponent<ShaderUpdate>() == null)
                    {
                        c.gameObject.AddComponent<ShaderUpdate>();
                    }
                }
            }
        }

    }
}
