/// <summary>
/// Separates background music from level sounds, with None as the first value.
/// </summary>
public enum GlobalSoundType
{
    None,
    BackgroundMusic,
    GameLevelSounds
}
