/// <summary>
/// Names the kinds of character events an effect can be tied to.
/// </summary>
public enum CharacterEffectType
{
    None,
    DamageReceive,
    HealReceive,
    DamageDeal,
    Death,
    DeathCritical,
    Resurrect,
    Respawn
}
