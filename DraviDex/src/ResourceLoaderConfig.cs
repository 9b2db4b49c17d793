/*
 * Configures one loader: the ResourceType it serves and the name of the UnityEngine type it
 * stores, resolved lazily.
 */
using System;
using UnityEngine;

[Serializable]
public class ResourceLoaderConfig
{
    private Type mStorageType;

    public bool SingleResourceBundles;

    [SerializeField]
    public ResourceType ResourceType;

    [SerializeField]
    public string StorageTypeString = "GameObject";

    public Type StorageType
    {
        get
        {
            if (mStorageType == null)
            {
                try
                {
                    // Resolves e.g. "AudioClip" to UnityEngine.AudioClip. A failure logs and
                    // returns null, and the lookup is tried again on the next read.
                    mStorageType = Type.GetType("UnityEngine." + StorageTypeString + ", UnityEngine", true);
                    return mStorageType;
                }
                catch (Exception)
                {
                    Debug.Log("Type " + StorageTypeString + " was not found");
                }
            }
            return mStorageType;

        }
    }
}
