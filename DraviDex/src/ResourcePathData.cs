/*
 * Maps a ResourceType to a bundle name, a path and a Resources-relative path.
 */
using System;

[Serializable]
public class ResourcePathData
{
    public string ResourceBundleName;
    public string Path = string.Empty;
    public string PathRelativeToResources = string.Empty;
    public ResourceType ResourceTypePath;
}
