/*
 * One resource request. The executor sets StartedLoading when it begins and Loaded when answering.
 */
using System;
using UnityEngine;

[Serializable]
public class RequestParam
{
    public bool LoadAll;
    public Action<UnityEngine.Object> ActionWhenLoadResource;
    public string ResourceName;
    public Action<ResourceLoadResponse> Response;
    public bool Loaded;
    public bool StartedLoading;
    public Action OnResourceLoaded;
}
