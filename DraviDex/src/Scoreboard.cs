/*
 * Keeps a static score for the level, resets it on each LevelStarting event and copies every
 * change into the HudData fetched in Start.
 */
using System;
using DraviDex.Data;
using Ninject;
using UnityEngine;
using UNinja;

public class Scoreboard : MonoBehaviour
{
    public static int Score { get; private set; }
    /// <summary>
    /// This field is static but assigned in Start, so the static IncrementScore methods depend on a
    /// Scoreboard having started.
    /// </summary>
    private static HudData hudData;
    public void Start()
    {
        hudData = UKernel.Locator.Get<HudData>();

        LevelEvents.LevelStarting += LevelEventsLevelStarting;
    }

    private void LevelEventsLevelStarting(object sender, EventArgs eventArgs)
    {
        Score = 0;
        hudData.Score = Score;
    }

    public static void IncrementScore(CharacterStatInteraction pCharacterStatInteraction)
    {
        Score += pCharacterStatInteraction.characterInfo.ScoreForKill;
        hudData.Score = Score;
    }

    public static void IncrementScore(int pAmount)
    {
        Score += pAmount;
        hudData.Score = Score;
    }

    private void OnDisable()
    {
        LevelEvents.LevelStarting -= LevelEventsLevelStarting;
    }
}
