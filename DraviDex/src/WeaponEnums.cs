/// <summary>
/// Enums describing a weapon: how many targets a hit reaches, melee or ranged reach, whether its
/// sound plays once or loops, and its mechanism type.
/// </summary>
public enum WeaponPenetration
{
    None,
    FirstOnly,
    All,
    Melee,
    ParticleBased
}

public enum WeaponRange
{
    None,
    Melee,
    Ranged
}

public enum WeaponSoundMode
{
    None,
    Once,
    Loop
}

public enum WeaponType
{
    None,
    Melee,
    Mechanical,
    DiscreteParticle,
    ConstantParticle
}
