/*
 * Describes what must be loaded before a stage counts as done: either a whole bundle or a list of
 * keyed entries, each tagged with a load importance. Proceeded and ProceededForLayer report
 * completion overall or per importance layer from the WholeBundleLoaded and per-entry Proceeded
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class InitialLoadConfig
{
    [Serializable]
    public class InitialLoadEntry
    {
        public string ResourceName;

        public bool Proceeded;

        public ResourceLoadImportance resourceLoadImportance;
    }

    [SerializeField]
    public bool LoadWholeBunbleAtStart;

    public ResourceLoadImportance resourceLoadImportance;

    [HideInInspector]
    public bool WholeBundleLoaded;

    [SerializeField]
    public List<InitialLoadEntry> LoadKeysAtStart = new List<InitialLoadEntry>();

    public bool Proceeded
    {
        get
        {
            // All returns true on an empty list, so with no entries this is true even before a
            // requested whole bundle has loaded.
            return
                (
                    LoadWholeBunbleAtStart
                    && WholeBundleLoaded
                )
                ||
                LoadKeysAtStart.All(item => item.Proceeded);
        }
    }

    /// <summary>
    /// Layers are compared as the integer value of ResourceLoadImportance.
    /// </summary>
    public bool ProceededForLayer(int pLayer)
    {
        // The whole-bundle flag decides only the layer matching the config's own importance; with
        // importance 1, layer 1 returns WholeBundleLoaded while layer 2 checks entries.
        if 
        (
            LoadWholeBunbleAtStart
            && (int) resourceLoadImportance == pLayer
        )
        {
            return WholeBundleLoaded;
        }
        // A layer with no matching entries counts as proceeded.
        return LoadKeysAtStart.Where(item => (int)item.resourceLoadImportance == pLayer).All(item => item.Proceeded);
    }
}
