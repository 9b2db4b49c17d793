/*
 * Two trap masters that fire through the inherited ExecuteTrap, so the trigger delay and slave
 * event still apply. One fires when a creature of a listed model type enters its trigger collider;
 * the other runs a repeating timer that restarts whenever a level starts and is deactivated when a
 * level is aborted.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Collections;

[RequireComponent(typeof(Collider))]
public class ColliderTrapMaster : AbstractTrapMaster
{
    public List<ModelType> TriggeredBy = new List<ModelType>();

    void OnTriggerEnter(Collider pCollider)
    {
        var statInteraction = pCollider.gameObject.GetComponent<CharacterStatInteraction>();

        // Colliders without CharacterStatInteraction, such as scenery, are ignored.
        if (statInteraction == null)
        {
            return;
        }

        // Entries in TriggeredBy are ModelType values, not CreatureRole values.
        if (TriggeredBy.Contains(statInteraction.characterInfo.ModelType))
        {
            ExecuteTrap();
        }
    }
}

public class TimerTrapMaster : AbstractTrapMaster
{
    public float FirstPeriod;
    public float SecondPeriod;

    private AnimationClip mStartAnimation;

    public override void Awake()
    {
        base.Awake();
        // Subscribed in Awake and released in OnDestroy, so the handlers stay attached while the
        // object is inactive.
        LevelEvents.LevelStarting += LevelEventsLevelStarting;
        LevelEvents.OnLevelAborted += LevelEventsOnOnLevelFinish;
    }

    private void OnDestroy()
    {
        LevelEvents.LevelStarting -= LevelEventsLevelStarting;
        LevelEvents.OnLevelAborted -= LevelEventsOnOnLevelFinish;
    }

    private void LevelEventsOnOnLevelFinish(object sender, System.EventArgs eventArgs)
    {
        // Deactivating also stops the running Timer coroutine.
        gameObject.SetActive(false);
    }

    private void LevelEventsLevelStarting(object sender, System.EventArgs eventArgs)
    {
        // Activated first, because a coroutine cannot start on an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(Timer());
    }

    /// <summary>
    /// Loops until the object is deactivated: it waits FirstPeriod, fires the trap, then waits
    /// SecondPeriod.
    /// </summary>
    public IEnumerator Timer()
    {
        while (true)
        {
            // With periods 2 and 3, triggers start at 2, 7 and 12 seconds, each then delayed by
            // TriggerDelayTime.
            yield return new WaitForSeconds(FirstPeriod);
            
            ExecuteTrap();
            
            yield return new WaitForSeconds(SecondPeriod);
        }
    }
}
