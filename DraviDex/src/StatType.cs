/// <summary>
/// Names each stat type; None marks the absence of a stat.
/// </summary>
public enum StatType
{
    None,
    Vitality,
    Agility,
    Speed,
    Critical,
    Protection,
    Damage
}
