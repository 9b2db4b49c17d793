/*
 * Holds the list of level definitions as an asset, loaded from Resources under the name
 * LevelInfoHolder the first time Instance is read while unset, then cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelInfoHolder : BaseScriptableHolder
{
    private static LevelInfoHolder mInstance;

    [SerializeField]
    public List<PersistentLevelInfo> LevelInfos = new List<PersistentLevelInfo>();

    public static LevelInfoHolder Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = (LevelInfoHolder) Resources.Load(typeof(LevelInfoHolder).Name);
            }
            return mInstance;
        }
    }
}
