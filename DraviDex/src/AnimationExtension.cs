/*
 * Picks animation clip names from a Unity Animation component by substring match, either returning
 * one at random through GetRandom or yielding every match. The weapon overload matches
 * case-sensitively on the included name, a space and the weapon name. The other two methods
 * lower-case both sides first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AnimationExtension
{
    public static string RandomAnimationNameContaining(this Animation pAnimation, string pIncludedName,
        string pWeaponName)
    {
        var mAnimationNames = new List<string>();

        foreach (AnimationState mAnimationState in pAnimation)
        {
            // For example, "Attack" and "Sword" match only names containing "Attack Sword" in
            // exactly that case.
            if (mAnimationState.name.Contains(pIncludedName + " " + pWeaponName))
            {
                mAnimationNames.Add(mAnimationState.name);
            }
        }

        // Returns null when no state matched, because GetRandom gives null for an empty list of a
        // reference type.
        return mAnimationNames.GetRandom();
    }

    public static string RandomAnimationNameContaining(this Animation pAnimation, string pIncludedName)
    {
        var mAnimationNames = new List<string>();

        foreach (AnimationState mAnimationState in pAnimation)
        {
            if (mAnimationState.name.ToLower().Contains(pIncludedName.ToLower()))
            {
                mAnimationNames.Add(mAnimationState.name);
            }
        }

        return mAnimationNames.GetRandom();
    }

    public static IEnumerable<string> AnimationsContaining(this Animation pAnimation, string pString)
    {
        var mAnimations = pAnimation.Cast<AnimationState>();
        // The query runs lazily, so the name matching happens only when the caller enumerates the
        // result.
        return mAnimations.Where(mAnim => mAnim.name.ToLower().Contains(pString.ToLower())).Select(mAnim => mAnim.name);
    }
}
