public enum LevelAwardType
{
    None,
    LevelWon,
    AllPerksCollected,
    PlayerLostNoHp,
    TowerLostNoHp
}

/// <summary>
/// AllPlayersKilled is marked obsolete as an error, so any use of it fails to compile. Its slot is
/// kept so later members keep their numbers.
/// </summary>
public enum LevelConclusionEventType
{
    None,
    Timeout,
    /// <summary>
    ///  @warning{Player death is not a conclusion type anymore}
    /// </summary>
    [System.Obsolete("Player death is not a conclusion type anymore", true)]
    AllPlayersKilled,
    AllTowersKilled,
    /// <summary>
    /// DefeatTowers mode. If this happens, then prepare for the biggest battle in your entire life
    /// </summary>
    AllEnemyTowersKilled,
    AllEnemyBossesKilled,
    FinishPointReached,
    AllEnemyMobsKilled,
}

public enum LevelFinishingAwardType
{
    None,
    LevelWon,
    LevelSurvived
}

public enum LevelMissionType
{
    None,
    MainMenu,
    TowerDefence,
    Survival,
    DefeatBoss,
}

public enum LevelResultType
{
    None,
    Win,
    Lose
}

public enum LevelStatus
{
    None,
    Available,
    NotAvailable,
    Current
}
