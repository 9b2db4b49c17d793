/*
 * Holds fixed default names for the starting skin, both weapons, two levels and a pack item, all
 * as compile-time string constants.
 */
using UnityEngine;

public static class EntitySettings
{
    public const string DefaultSkinName = "Hunter";
    public const string DefaultPrimaryWeapon = "Katana";
    public const string DefaultSecondaryWeapon = "Revolver";
    public const string TutorialLevel = "Tutorial";
    public const string LostCityLevel = "Lost City";
    public const string BoostPackName = "Boost Pack";
}
