/*
 * Loads every AudioClip under the Resources folder named by PathToSounds on Awake and picks clips
 * by substrings of their names. Footsteps picks randomly among clips containing "step";
 * WeaponSound picks among clips containing "attack" and the weapon name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public string PathToSounds = "AudioClips";
    public List<AudioClip> AudioClips = new List<AudioClip>();

    public void Awake()
    {
        var xLoadAll = Resources.LoadAll(PathToSounds, typeof (AudioClip));
        foreach (var o in xLoadAll)
        {
            AudioClips.Add(o as AudioClip);
        }
    }

    public AudioClip Footsteps()
    {
        return AudioClips.Where(item => item.name.Contains("step")).ToList().GetRandom();
    }

    public AudioClip WeaponSound(string pWeaponName)
    {
        // Only the weapon name is lowercased, so clip names must contain it in lowercase; a clip
        // named "attack_Sword" does not match "Sword".
        var xSounds = AudioClips.Where(item => item.name.Contains("attack") && item.name.Contains(pWeaponName.ToLower())).ToList();
        AudioClip xResult = null;

        // With zero matches FirstOrDefault yields null, and with one match it returns that clip
        // without a random pick.
        if (xSounds.Count > 1)
        {
            xResult = xSounds.GetRandom();
        }
        else
        {
            xResult = xSounds.FirstOrDefault();
        }
        return xResult;
    }
}
