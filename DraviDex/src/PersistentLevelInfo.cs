/*
 * Serializable definitions of a level and its finish awards, as stored in LevelInfoHolder;
 * LevelInfo copies most fields and pairs PersistentLevelFinishAwards by index with the saved
 * awards.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PersistentLevelInfo
{
    public string LevelName;
    public string LevelSceneName;
    public int LevelNumber;
    public LevelMissionType LevelMissionType;
    public List<PerkEffectType> AllowedPerkEffects;
    public List<LevelEnding> LevelEndings;
    public PersistentLevelFinishAward[] PersistentLevelFinishAwards;
    public List<string> BackgroundMusicName;
    public List<TargetLogic> TargetLogic;
    /// <summary>
    /// -1 and 10 are the starting values when a definition sets neither.
    /// </summary>
    public float AIViewRange = -1;
    public int MaximumMobsOnLevel = 10;
}

[Serializable]
public class PersistentLevelFinishAward
{
    public LevelFinishingAwardType LevelFinishingAwardType;
    public LevelAwardType LevelAwardType;
}
