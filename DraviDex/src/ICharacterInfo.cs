/// <summary>
/// Fixed facts about a character: name, model type, score for a kill and perk drop probability.
/// </summary>
public interface ICharacterInfo
{
    #region Public Properties
    string CharacterName { get; }

    ModelType ModelType { get; }

    int ScoreForKill { get; }

    int PerkDropProbability { get; }
    #endregion
}
