/// <summary>
/// Separates a death caused by another creature from one caused by the level.
/// </summary>
public enum DeathCause
{
    None,
    KilledByCreature,
    KilledByLevel
}
