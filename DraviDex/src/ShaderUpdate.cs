/*
 * Gives each shared material on this renderer the shader that Shader.Find returns for its current
 * shader's name, after first recording all the names.
 */
using UnityEngine;

public class ShaderUpdate : MonoBehaviour
{
    private Material[] thisMaterial;
    private string[] shaders;

    private void Start()
    {
        thisMaterial = renderer.sharedMaterials;
        shaders = new string[thisMaterial.Length];
        for (int i = 0; i < thisMaterial.Length; i++)
        {
            shaders[i] = thisMaterial[i].shader.name;
        }

        for (int i = 0; i < thisMaterial.Length; i++)
        {
            thisMaterial[i].shader = Shader.Find(shaders[i]);
        }
    }

}
