using System;

/// <summary>
/// The outcome of one load: the requested key and, when Successful, the loaded object.
/// </summary>
[Serializable]
public class ResourceLoadResponse
{
    public string Key;
    public UnityEngine.Object Resource;
    public bool Successful;
}
