/*
 * Builds the runtime LevelInfo by merging a fixed level definition (PersistentLevelInfo) with
 * saved progress (ChangableLevelInfo), and converts a LevelInfo back into a ChangableLevelInfo for
 * saving. The two sides line up by position: award i in the persistent array pairs with saved
 * award i. Only the name, status and award-received flags pass through the saved form; every other
 * value is copied from the definition each time a LevelInfo is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class ChangableLevelInfo
{
    [ViewField,]
    public string LevelName;
    [ViewField]
    public LevelStatus LevelStatus;
    [ViewField]
    public ChangableLevelFinishAward[] ChangableLevelAwards;

    /// <summary>
    /// Leaves every field at its default, so ChangableLevelAwards is null until it is assigned.
    /// </summary>
    public ChangableLevelInfo()
    {

    }

    public ChangableLevelInfo(LevelInfo pLevelInfo)
    {
        LevelName = pLevelInfo.LevelName;
        
        // Available and Current both collapse to Available when saved, so which level was current
        // is not kept; any other status is saved as NotAvailable.
        LevelStatus = pLevelInfo.LevelStatus == global::LevelStatus.Available || pLevelInfo.LevelStatus == global::LevelStatus.Current ? LevelStatus.Available : LevelStatus.NotAvailable;

        // One saved entry per award, in the same order as LevelAwards, keeping only the Received
        // flag; GetAwards relies on this order when reading back.
        ChangableLevelAwards =
            pLevelInfo.LevelAwards.Select(mAward => new ChangableLevelFinishAward() {AwardReceived = mAward.Received})
            .ToArray();
    }
}
/// <summary>
/// Structure that contains all actual level favorites and info
/// </summary>
[Serializable]
public class LevelInfo
{
    public LevelInfo(PersistentLevelInfo pPersistentLevelInfo, ChangableLevelInfo pChangableLevelInfo)
    {
        LevelName = pPersistentLevelInfo.LevelName;
        LevelSceneName = pPersistentLevelInfo.LevelSceneName;
        LevelNumber = pPersistentLevelInfo.LevelNumber;
        LevelMissionType = pPersistentLevelInfo.LevelMissionType;
        AllowedPerkEffects = pPersistentLevelInfo.AllowedPerkEffects;
        LevelEndings = pPersistentLevelInfo.LevelEndings;
        BackgroundMusicName = pPersistentLevelInfo.BackgroundMusicName;
        AIViewRange = pPersistentLevelInfo.AIViewRange;
        MaxMobsOnLevel = pPersistentLevelInfo.MaximumMobsOnLevel;
        
        LevelAwards = GetAwards(pPersistentLevelInfo, pChangableLevelInfo);

        LevelStatus = pChangableLevelInfo.LevelStatus;
    }

    #region Properties
    [ViewField]
    public string LevelName
    {
        get; 
        set;
    }
    [ViewField]
    public string LevelSceneName
    {
        get; 
        private set;
    }

    [ViewField]
    public int LevelNumber
    {
        get; 
        private set;
    }

    [ViewField]
    public LevelMissionType LevelMissionType
    {
        get; 
        private set;
    }

    [ViewField]
    public List<PerkEffectType> AllowedPerkEffects
    {
        get; 
        private set;
    }

    [ViewField]
    public List<LevelEnding> LevelEndings
    {
        get; 
        set;
    }

    [ViewField]
    public List<string> BackgroundMusicName
    {
        get; 
        set;
    }

    [ViewField]
    public List<LevelFinishAward> LevelAwards
    {
        get; 
        private set;
    }

    [ViewField]
    /// <summary>
    /// Changable during a single session
    /// </summary>
    public LevelStatus LevelStatus
    {
        get; 
        set;
    }

    [ViewField]
    /// <summary>
    /// Actual mobs and towers AI view radius
    /// </summary>
    public float AIViewRange
    {
        get; 
        set;
    }

    [ViewField]
    public int MaxMobsOnLevel
    {
        get; 
        set;
    }
    #endregion

    /// <summary>
    /// Pairs awards by index over the length of the persistent array, so the saved array needs at
    /// least as many entries or indexing throws IndexOutOfRangeException; with 3 definitions and 2
    /// saved entries, i = 2 fails.
    /// </summary>
    public static List<LevelFinishAward> GetAwards(PersistentLevelInfo pPersistentLevelInfo,
        ChangableLevelInfo pChangableLevelInfo)
    {
        List<LevelFinishAward> awards = new List<LevelFinishAward>();

        for (int i = 0; i < pPersistentLevelInfo.PersistentLevelFinishAwards.Length; i++)
        {
            awards.Add(new LevelFinishAward(pPersistentLevelInfo.PersistentLevelFinishAwards[i], pChangableLevelInfo.ChangableLevelAwards[i]));
        }
        return awards;
    }
}
