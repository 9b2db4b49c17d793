/*
 * Before each level starts, sets the HUD's tower health to 0 unless the mission is tower defence.
 * The handler is added in `Awake` and removed in `OnDestroy`.
 */
using System;
using DraviDex.Data;
using UnityEngine;
using Ninject;
using UNinja;

public class LevelUtilityActions : MonoBehaviour
{
    private void Awake()
    {
        LevelEvents.OnLevelPreStart += LevelEventsOnOnLevelPreStart;
    }

    void LevelEventsOnOnLevelPreStart (object sender, EventArgs eventArgs)
    {
        if (LevelOperations.CurrentLevelInfo.Value.LevelMissionType != LevelMissionType.TowerDefence)
        {
            var hudData = UKernel.Locator.Get<HudData>();
            hudData.TowerHealth = 0;
        }
    }


    void OnDestroy()
    {
        // Removed so the event no longer calls this component after it is destroyed.
        LevelEvents.OnLevelPreStart -= LevelEventsOnOnLevelPreStart;
    }
}
