/*
 * Holds a character's serialized list of effect entries and exposes filtered views by effect type.
 * Each list property builds a new list on every read, so changing a returned list leaves the
 * stored entries untouched. The single-entry properties return the first match, or null when none
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



[Serializable]
public class CharacterEffects
{
    [SerializeField]
    public List<CharacterEffectEntry> characterEffectEntries = new List<CharacterEffectEntry>();

    public List<CharacterEffectEntry> DamageReceivingEffects
    {
        get
        {
            return this.characterEffectEntries.Where(mEntry => mEntry.CharacterEffectType == CharacterEffectType.DamageReceive).ToList();
        }
    }

    public List<CharacterEffectEntry> HealReceivingEffects
    {
        get
        {
            return this.characterEffectEntries.Where(mEntry => mEntry.CharacterEffectType == CharacterEffectType.HealReceive).ToList();
        }
    }

    public List<CharacterEffectEntry> DamageDealingEffects
    {
        get
        {
            return this.characterEffectEntries.Where(mEntry => mEntry.CharacterEffectType == CharacterEffectType.DamageDeal).ToList();
        }
    }

    public List<CharacterEffectEntry> DeathEffects
    {
        get
        {
            return this.characterEffectEntries.Where(mEntry => mEntry.CharacterEffectType == CharacterEffectType.Death).ToList();
        }
    }

	public List<CharacterEffectEntry> ResurrectEffects
	{
		get
		{
			return this.characterEffectEntries.Where(mEntry => mEntry.CharacterEffectType == CharacterEffectType.Resurrect).ToList();
		}
	}

    /// <summary>
    /// If several entries have the DeathCritical type, only the first in list order is returned.
    /// </summary>
    public CharacterEffectEntry CriticalDeath
    {
        get { return this.characterEffectEntries.FirstOrDefault(item => item.CharacterEffectType == CharacterEffectType.DeathCritical); }
    }

    /// <summary>
    /// Same first-match rule as CriticalDeath, applied to the Respawn type.
    /// </summary>
    public CharacterEffectEntry Respawn
    {
        get { return this.characterEffectEntries.FirstOrDefault(item => item.CharacterEffectType == CharacterEffectType.Respawn); }
    }

    /// <summary>
    /// One configured effect: a name, a probability, a duration, and the type that decides which
    /// property lists it.
    /// </summary>
    [Serializable]
    public class CharacterEffectEntry
    {
        [SerializeField]
        public string EffectName;

        [SerializeField]
        public float EffectProbability;

        [SerializeField]
        public float EffectDuration;

        [SerializeField]
        public CharacterEffectType CharacterEffectType;
    }
}
