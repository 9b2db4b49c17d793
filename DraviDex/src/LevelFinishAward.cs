/*
 * Joins a level award's fixed definition with its saved state into one LevelFinishAward; only the
 * received flag is saved.
 */
using System;

[Serializable]
public class ChangableLevelFinishAward
{
    [UnityEngine.SerializeField,]
    public bool AwardReceived;
}

public class LevelFinishAward
{
    public LevelFinishAward(PersistentLevelFinishAward pPersistentLevelFinishingAward,
        ChangableLevelFinishAward pChangableLevelFinishAward)
    {
        LevelFinishingAwardType = pPersistentLevelFinishingAward.LevelFinishingAwardType;
        LevelAwardType = pPersistentLevelFinishingAward.LevelAwardType;
        Received = pChangableLevelFinishAward.AwardReceived;
    }

    public string LevelName
    {
        get; set;
    }

    public LevelFinishingAwardType LevelFinishingAwardType
    {
        get; 
        private set;
    }

    public LevelAwardType LevelAwardType
    {
        get; 
        private set;
    }

    public bool Received 
    {
        get; 
        private set;
    }

    /// <summary>
    /// Sets Received and never clears it, so repeated calls change nothing; ChangableLevelInfo's
    /// constructor copies the flag back for saving.
    /// </summary>
    public void ReceiveAward()
    {
        if (!Received)
        {
            Received = true;
        }

    }

    
}
