/// <summary>
/// Enums for model attribute points, model kinds and perk effects, plus a delegate that receives a
/// perk's info and its game object.
/// </summary>
public enum ModelAttributeType
{
    None,
    WeaponHolder,
    ParticleSource,
    Head
}

public enum ModelType
{
    None,
    Player,
    Mob,
    Other,
    Tower,
    Perk,
    EnemyTower,
    Crate
}

public enum PerkEffectType
{
    None,
    CharacterHeal,
    TowerHeal,
    MovementSpeed,
    AttackSpeed,
    DamageModifier,
    Vampirism,
    SupportFire,
    Invulnerability,
    Skull
}

public delegate void PerkUsage(PerkInfo perkInfo, UnityEngine.GameObject pPerkGameObject);
