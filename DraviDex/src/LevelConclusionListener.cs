/*
 * Translates gameplay outcomes into conclusion event types and hands each to
 * LevelOperations.TryConcludeLevel.
 */
using UnityEngine;

public static class LevelConclusionListener
{
    public static void Timeout()
    {
        LevelOperations.TryConcludeLevel( LevelConclusionEventType.Timeout );
    }

    public static void FinishPointReached()
    {
        LevelOperations.TryConcludeLevel( LevelConclusionEventType.FinishPointReached );
    }

    /// <summary>
    /// Mob, Boss and Tower map to their all-killed events; None and any other role do nothing.
    /// </summary>
    public static void AllOfModelTypeKilled( CreatureRole pCreatureRole )
    {
        switch (pCreatureRole)
        {
            case CreatureRole.None:
                break;
            case CreatureRole.Mob:
                LevelOperations.TryConcludeLevel( LevelConclusionEventType.AllEnemyMobsKilled );
                break;
            case CreatureRole.Boss:
                LevelOperations.TryConcludeLevel( LevelConclusionEventType.AllEnemyBossesKilled );
                break;
            case CreatureRole.Tower:
                LevelOperations.TryConcludeLevel( LevelConclusionEventType.AllTowersKilled );
                break;
        }
    }
}
