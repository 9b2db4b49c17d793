/// <summary>
/// Kinds of level hazards: fire, spikes and instant death.
/// </summary>
public enum SceneDamagerType
{
    None,
    Fire,
    Spikes,
    InstaDeath
}
