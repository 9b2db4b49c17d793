/// <summary>
/// Maps a character's stat interaction to a perk name.
/// </summary>
public interface IPerkOperations
{
    #region Public Methods
    string PerkName(CharacterStatInteraction pCharacterStatInteraction);
    #endregion
}
