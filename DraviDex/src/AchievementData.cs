/*
 * Holds one achievement's definition along with its progress and whether its reward has been
 * received, and builds the text shown for it. Progress and HasReceived are backed by reactive
 * fields that the constructor binds, so writes to them go through Set. The other properties are
 * plain values. Description combines a verb and a noun chosen by Action with the remaining count
 * or a received note.
 */
using System;
using BRARIMEX.Data.Runtime;
using BRARIMEX.Reactive;

public class AchievementData : ReactiveObject, IAchievementData
{
    public string Name { get; set; }

    readonly ReactiveField<int> mProgress;
    readonly ReactiveField<bool> mHasReceived;

    public AchievementData()
    {
        // The fields are bound to their properties with starting values 0 and false, and the
        // getters read the current values back from them.
        mProgress = this.Bind(() => Progress, 0);
        mHasReceived = this.Bind(() => HasReceived, false);
    }

    public int Level { get; set; }

    public AchievementAction Action { get; set; }

    public int Required { get; set; }

    public int Progress
    {
        get { return mProgress; }
        set { mProgress.Set(value); }
    }

    public string Target { get; set; }

    public int Reward { get; set; }

    public bool HasReceived
    {
        get { return mHasReceived; }
        set { mHasReceived.Set(value); }
    }

    public string Description
    {
        get
        {
            if (Action == AchievementAction.None)
                return null;

            if( HasReceived )
            {
                return string.Format("{0} [FFAF00]{1}[-] {2}.\nYou have already got reward!", GetPrefix(), Required, GetPostfix());
            }

            // Example: Kill, Target "Orc", Required 10, Progress 3 and Reward 50 give "Kill
            // [FFAF00]7[-] orcs to get reward [5CFF00]50[-] coins!". Math.Max keeps the count at 0
            // once progress passes Required.
            return string.Format("{0} [FFAF00]{1}[-] {2} to get reward [5CFF00]{3}[-] coins!", GetPrefix(), Math.Max(Required - Progress, 0), GetPostfix(), Reward);
        }
    }

    private string GetPrefix()
    {
        switch (Action)
        {
            case AchievementAction.Kill:
                return "Kill";
            case AchievementAction.Collect:
                return "Collect";
            case AchievementAction.LevelWin:
                return "Win";
            default:
                return string.Empty;
        }
    }

    private string GetPostfix()
    {
        switch (Action)
        {
            case AchievementAction.Kill:
                // The default target "None" (any case) becomes "enemies"; any other target gets an
                // "s" and is lowercased, so "Orc" gives "orcs".
                return (string.Equals(Target,"None",StringComparison.OrdinalIgnoreCase) ? "enemies" : Target + "s").ToLower();
            case AchievementAction.Collect:
                // Collect targets are already plural, so "Skulls" only becomes "skulls".
                return Target.ToLower();
            case AchievementAction.LevelWin:
                return "levels";
            default:
                return string.Empty;
        }
    }
}
