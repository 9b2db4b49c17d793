/*
 * An achievement whose progress and received flag are settable and whose changes are announced
 * through INotifyPropertyChanged, with enums for its action and target.
 */
using System.ComponentModel;

public interface IAchievementData : INotifyPropertyChanged
{
    #region Public Properties
    string Name { get; }

    int Level { get; }

    AchievementAction Action { get; }

    int Required { get; }

    int Progress { get; set; }

    string Target { get; }

    int Reward { get; }

    bool HasReceived { get; set; }

    string Description { get; }
    #endregion
}

public enum AchievementAction
{
    None,
    Kill,
    /// <summary>
    /// Obsolete without the error flag, so code using Kills still builds but gets a warning.
    /// </summary>
    [System.Obsolete("Use AchievementAction.Kill instead.")]
    Kills,
    Collect,
    LevelWin
}

public enum AchievementTarget
{
    None,
    Perk,
    Skull
}
