/*
 * Adds no members to ResourceLoaderBase, so it loads, stores and spawns like its base.
 */
using UnityEngine;

[RequireEditor(typeof(PrefabManager))]
public class PrefabManager : ResourceLoaderBase
{
}
