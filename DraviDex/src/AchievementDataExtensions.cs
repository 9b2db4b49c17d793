/*
 * Adds two helpers to achievements: a completion check against Required and a label made of Action
 * and Target.
 */
using System;
using BRARIMEX.Data;

public static class AchievementDataExtensions
{
    public static bool IsComplete(this IAchievementData achievement)
    {
        return achievement.Progress >= achievement.Required;
    }

    public static string ActionGroup(this IAchievementData achievement)
    {
        // For example, Kill with target "Orc" gives "Kill Orc".
        return String.Format("{0} {1}", achievement.Action, achievement.Target);
    }

}
