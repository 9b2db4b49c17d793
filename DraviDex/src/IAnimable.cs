/// <summary>
/// Exposes attack and death animation names; the enum below tags animation events as sound or
/// damage.
/// </summary>
public interface IAnimable
{
    string AttackAnimationName { get; }
    string DeathAnimationName { get; }
}

public enum AnimationEventType
{
    None,
    Sound,
    Damage
}
