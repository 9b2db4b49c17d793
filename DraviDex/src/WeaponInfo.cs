/*
 * Holds one weapon's statistics: owner character name, weapon name, damage, numeric range and
 * range kind, delay, penetration, type, damage radius, and sound name and mode. They are set once
 * through the constructor and read only through getter-only properties, so nothing in this class
 * changes them afterwards. The fields are serialized by Unity but hidden from the inspector, and
 * each property carries the ViewField attribute.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity store this plain class when it is embedded in a serialized field of
/// another object.
/// </summary>
[Serializable]
public class WeaponInfo : IWeaponInfo
{
    //*************************************
    //STATISTICS AND GAMEPLAY MECHANICS
    //*************************************
    [SerializeField, HideInInspector] private string mCharacterName;
    [SerializeField, HideInInspector] private string mWeaponName;
    [SerializeField, HideInInspector] private float mDamage;
    /// <summary>
    /// mRange is the float distance, kept separately from mWeaponRange, which is the WeaponRange
    /// enum value.
    /// </summary>
    [SerializeField, HideInInspector] private float mRange;
    [SerializeField, HideInInspector] private WeaponRange mWeaponRange;
    [SerializeField, HideInInspector] private float mDelay;
    [SerializeField, HideInInspector] private WeaponPenetration mWeaponPenetration;
    [SerializeField, HideInInspector] private WeaponType mWeaponType;
    [SerializeField, HideInInspector] private float mWeaponDamageRadius;
    [SerializeField, HideInInspector] private string mWeaponSoundName;
    [SerializeField, HideInInspector] private WeaponSoundMode mWeaponSoundMode;

    /// <summary>
    /// The parameter order differs from the field order: the range kind comes before the numeric
    /// range, and range comes before damage. Callers passing floats positionally must follow this
    /// order, because the compiler cannot catch swapped float arguments.
    /// </summary>
    public WeaponInfo(string pCharacterName, string pWeaponName, WeaponRange pWeaponRange, float pRange, float pDamage,
        float pDelay, WeaponPenetration pWeaponPenetration, WeaponType pWeaponType, float pWeaponDamageRadius,
        string pWeaponSoundName, WeaponSoundMode pWeaponSoundMode)
    {
        mCharacterName = pCharacterName;
        mWeaponName = pWeaponName;
        mWeaponRange = pWeaponRange;
        mRange = pRange;
        mDamage = pDamage;
        mDelay = pDelay;
        mWeaponPenetration = pWeaponPenetration;
        mWeaponType = pWeaponType;
        mWeaponDamageRadius = pWeaponDamageRadius;
        mWeaponSoundName = pWeaponSoundName;
        mWeaponSoundMode = pWeaponSoundMode;
    }

    [ViewField]
    public string CharacterName
    {
        get { return mCharacterName; }
    }

    [ViewField]
    public string WeaponName
    {
        get { return mWeaponName; }
    }

    [ViewField]
    public float Damage
    {
        get { return mDamage; }
    }

    [ViewField]
    public float Range
    {
        get { return mRange; }
    }

    [ViewField]
    public float Delay
    {
        get { return mDelay; }
    }

    [ViewField]
    public WeaponRange WeaponRange
    {
        get { return mWeaponRange; }
    }

    [ViewField]
    public WeaponPenetration WeaponPenetration
    {
        get { return mWeaponPenetration; }
    }

    [ViewField]
    public WeaponType WeaponType
    {
        get { return mWeaponType; }
    }

    [ViewField]
    public float WeaponDamageRadius
    {
        get { return mWeaponDamageRadius; }
    }

    [ViewField]
    public string WeaponSoundName
    {
        get { return mWeaponSoundName; }
    }

    [ViewField]
    public WeaponSoundMode WeaponSoundMode
    {
        get { return mWeaponSoundMode; }
    }
    //*************************************
}
