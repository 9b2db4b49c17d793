/// <summary>
/// Defines different types of resources asset bundles
/// </summary>
public enum ResourceType
{
    /// <summary>
    /// Members have implicit numbers, so inserting one shifts every member after it.
    /// </summary>
    None,
    WeaponModels,
    WeaponPrefabs,
    WeaponDamagingElements,
    CorpseParticles,
    ShortAudioClips,
    Perks,
    PerkModels,
    PerkLights,
    CharacterModels,
    CharacterEffects,
    PersistentLevelFinishAwards,
    PersistentLevelInfo,
    LongAudioClips
}
