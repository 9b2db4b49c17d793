using UnityEngine;

public interface IWeaponInfo
{
    string CharacterName { get; }
    string WeaponName { get; }

    float Damage { get; }
    /// <summary>
    /// Range is a distance. WeaponRange below is the melee or ranged category.
    /// </summary>
    float Range { get; }

    /// <summary>
    /// Delay between attacks.
    /// </summary>
    float Delay { get; }

    WeaponRange WeaponRange { get; }

    /// <summary>
    /// Does this weapon allow multiple targets.
    /// </summary>
    WeaponPenetration WeaponPenetration { get; }

    /// <summary>
    /// Radius of the weapon's damage, just in case, when something's going boom.
    /// </summary>
    float WeaponDamageRadius { get; }

    /// <summary>
    /// Sound of the weapon if sound is provided.
    /// </summary>
    string WeaponSoundName { get; }
}
