/// <summary>
/// Reports missed perks and health losses, and answers whether all perks were collected and no
/// health was lost.
/// </summary>
public interface IAwardInfoGatherer
{
    #region Public Methods
    void PerkMissed();

    void PlayerLostHp();

    void TowerLostHp();
    #endregion

    #region Public Properties
    bool AllPerksAreCollected { get; }

    bool PlayerLostNoHp { get; }

    bool TowerLostNoHp { get; }
    #endregion
}
