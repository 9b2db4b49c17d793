/*
 * Counts kills, perk uses and level wins toward achievements by raising the Progress of each
 * repository entry whose Action and Target match the event. SecondRun must run first: it resolves
 * the repository from the kernel and subscribes the three handlers, which OnDisable removes again.
 * Every handler funnels into IncreaseAchievement, which skips the tutorial level and then uses
 * GetAchievementsByAction to find the entries to update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using UnityEngine;

public class AchievementCollector:BaseComponent
{
	private IAchievementRepository AchievementRepository;

	public AchievementCollector()
	{
	}

	public override void SecondRun()
	{
		base.SecondRun();

		AchievementRepository = UNinja.UKernel.Locator.Get<IAchievementRepository>();

		characterStatInteraction.OnKillCommitted += CharacterStatInteractionOnOnKillCommitted;
		CharacterPerkManager.OnPerkUsed += CharacterPerkManagerOnOnPerkUsed;
		LevelEvents.OnLevelWon += LevelEventsOnOnLevelWon;
	}

    private void LevelEventsOnOnLevelWon(object sender, EventArgs eventArgs)
    {
        IncreaseAchievement(AchievementAction.LevelWin);
    }

	private void CharacterPerkManagerOnOnPerkUsed(PerkInfo perkInfo, GameObject pPerGo)
	{
		switch (perkInfo.PerkEffectType)
		{
			case PerkEffectType.CharacterHeal:
			case PerkEffectType.TowerHeal:
			case PerkEffectType.MovementSpeed:
			case PerkEffectType.AttackSpeed:
			case PerkEffectType.DamageModifier:
			case PerkEffectType.Vampirism:
			case PerkEffectType.SupportFire:
			case PerkEffectType.Invulnerability:
                // These eight effect types all add one to the "Perks" target; any other effect
                // type falls through and adds nothing.
                IncreaseAchievement(AchievementAction.Collect, "Perks");
				break;
			case PerkEffectType.Skull:
                // Skull perks add the perk's effect value, cast to int, to the "Skulls" target
                // instead of a single point.
                IncreaseAchievement(AchievementAction.Collect, "Skulls", (int)perkInfo.PerkEffectValue);
				break;
		}
	}

	private void CharacterStatInteractionOnOnKillCommitted(CharacterStatInteraction pCharacterStatInteraction)
	{
        // A kill is counted twice: once for achievements targeting the family in the interaction's
        // characterInfo, and once for those whose target is the default "None".
        IncreaseAchievement(AchievementAction.Kill, pCharacterStatInteraction.characterInfo.Family);
        IncreaseAchievement(AchievementAction.Kill);
	}

	private ICollection<IAchievementData> GetAchievementsByAction(AchievementAction pAchievementAction, string pTarget) 
	{
		if( AchievementRepository != null ) {
			// Action and Target must both match exactly, so Target is case-sensitive here; ToList
			// returns a separate list for the caller to loop over.
			return AchievementRepository.Where(item => item.Action == pAchievementAction && item.Target == pTarget ).ToList();
		}

		return null;
    }

    private void IncreaseAchievement(AchievementAction pAchievementAction, string pTarget = "None", int pAmount = 1)
    {      
		// Progress is frozen while the current level is named "Tutorial".
		if (LevelOperations.CurrentLevelInfo.Value.LevelName == "Tutorial")
			return;

        var achievements = GetAchievementsByAction(pAchievementAction, pTarget);

        foreach (var achievement in achievements)
        {
            // Progress is not capped at Required and can go past it.
            achievement.Progress += pAmount;
        }
    }

	private void OnDisable()
	{
		characterStatInteraction.OnKillCommitted -= CharacterStatInteractionOnOnKillCommitted;
		CharacterPerkManager.OnPerkUsed -= CharacterPerkManagerOnOnPerkUsed;
        LevelEvents.OnLevelWon -= LevelEventsOnOnLevelWon;
	}
}
