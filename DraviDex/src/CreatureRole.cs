/// <summary>
/// Lists the roles a creature can take in a level, from mobs to crates.
/// </summary>
public enum CreatureRole
{
    None,
    Mob,
    Player,
    Boss,
    Door,
    Tower,
    Crate
}
