/*
 * Describes one load of a keyed resource of one type; LoadResource chains OnDone callbacks for
 * duplicate keys.
 */
using System;
using UnityEngine;

[Serializable]
public class ResourceLoadRequest
{
    [SerializeField]
    public ResourceType resourceType;

    [SerializeField]
    public string Key;

    public Action<string, bool> OnDone;

    public ResourceLoadImportance resourceLoadImportance; 
}
