/*
 * Trigger volume that turns off the nav mesh agent of any NPC navigator entering it. It disables
 * its own collider when the level is aborted, so later entries no longer register.
 */
using System;
using UnityEngine;

public class NavMeshDisabler : MonoBehaviour
{
    private void Awake()
    {
        LevelEvents.OnLevelAborted += LevelEventsOnOnLevelAborted;
    }

    private void OnDisable()
    {
        LevelEvents.OnLevelAborted -= LevelEventsOnOnLevelAborted;
    }

    private void LevelEventsOnOnLevelAborted(object sender, EventArgs eventArgs)
    {
        collider.enabled = false;
	}
   
    void OnTriggerEnter(Collider pCollider)
    {
        var botNavigator = pCollider.gameObject.GetComponent<NPCNavigator>();

        if (botNavigator == null)
        {
            return;
        }

        botNavigator.DisableNavMeshAgent();
    }
}
