/*
 * Holds animation descriptions as plain data: an AnimationElement names a character's animation,
 * its frame span and wrap mode, and carries its AnimationEventContainer entries, each tying an
 * event type to a frame. Setters are private, so values are fixed at construction, though the
 * event list object itself can still be changed by whoever holds it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationElement
{
    public AnimationElement(string pCharacterName, string pAnimationName, int pFirstFrame, int pLastFrame, WrapMode pWrapMode, List<AnimationEventContainer> pAnimationEventContainers)
    {
        CharacterName = pCharacterName;
        AnimationName = pAnimationName;
        FirstFrame = pFirstFrame;
        LastFrame = pLastFrame;
        WrapMode = pWrapMode;
        AnimationEventContainers = pAnimationEventContainers;
    }

    public string CharacterName { get; private set; }
    public string AnimationName { get; private set; }
    public int FirstFrame { get; private set; }
    public int LastFrame { get; private set; }
    public WrapMode WrapMode { get; private set; }

    public List<AnimationEventContainer> AnimationEventContainers { get; private set; }
}

public class AnimationEventContainer
{
    private AnimationEventContainer(AnimationEventType pAnimationEventType, int pAnimationEventFrame)
    {
        AnimationEventType = pAnimationEventType;
        AnimationEventFrame = pAnimationEventFrame;
    }

    public AnimationEventType AnimationEventType { get; private set; }
    public int AnimationEventFrame { get; private set; }

    /// <summary>
    /// Returns null instead of an instance when the frame is zero or negative, e.g. frame 0 gives
    /// null and frame 1 a container, so callers must skip null entries.
    /// </summary>
    public static AnimationEventContainer Instance( AnimationEventType pAnimationEventType, int pAnimationEventFrame)
    {
        if ( pAnimationEventFrame > 0 )
        {
            return new AnimationEventContainer( pAnimationEventType, pAnimationEventFrame );
        }
        return null;
    }
}
