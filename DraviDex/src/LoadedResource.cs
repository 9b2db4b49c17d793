/*
 * A serialized record pairing a key with its loaded object and a flag marking whether it is freed
 * when the level changes.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadedResource
{
    [SerializeField]
    public string Key;

    [SerializeField]
    public UnityEngine.Object LoadedObject;

    [SerializeField]
    public bool FreeOnLevelChange;
}
