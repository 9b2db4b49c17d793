/*
 * Picks which creature the level hint points to and forwards hint on/off changes to HintEvent
 * listeners. At each level pre-start it clears state and tracers, waits for a player, then
 * attaches a tracer component for the creature of hintTargetRole closest to the player, or
 * subscribes to creature appearances if none exists yet. Tracers call back EnableHint, DisableHint
 * and TargetDead; in Consecutive mode a dead target triggers a new search for the closest one. The
 * last instance to run Awake is exposed as Instance until it is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class HintEvents : MonoBehaviour
{
    private static HintEvents mInstance;
    public HintTargetQueueType hintTargetQueueType;
    public CreatureRole hintTargetRole;
    public HintTargetType hintTargetType;
    private CharacterStatInteraction mCurrentHintTarget;
    private bool mHintActive;
    public List<BaseHintObjectTracer> hintObjectTracers;

    private IDisposable mCreatureAppearenceFeedDisposable;
    public float DelayBeforeEnabling = 10.0f;
    public bool CanShowHint = true;

    public event HintEventHandler HintEvent;

    public static HintEvents Instance
    {
        get { return mInstance; }
    }

    private void Awake ()
    {
        LevelEvents.OnLevelPreStart += LevelEventsOnOnLevelPreStart;
        mInstance = this;
    }

    private void LevelEventsOnOnLevelPreStart ( object sender, EventArgs eventArgs )
    {
        CanShowHint = true;
        mCurrentHintTarget = null;
        mHintActive = false;
        if (mCreatureAppearenceFeedDisposable != null)
        {
            mCreatureAppearenceFeedDisposable.Dispose();
        }

        CleanUpHintTracers( );
        FindClosestByRole();
    }

    private void OnDestroy()
    {
        mInstance = null;
        LevelEvents.OnLevelPreStart -= LevelEventsOnOnLevelPreStart;

        if ( mCreatureAppearenceFeedDisposable != null )
        {
            mCreatureAppearenceFeedDisposable.Dispose();
        }
    }

    private void FindClosestByRole()
    {
        StartCoroutine(WaitForPlayer());
    }

    /// <summary>
    /// Polls once per frame until the registry returns a player; it yields at least one frame even
    /// when a player is already registered.
    /// </summary>
    private IEnumerator WaitForPlayer()
    {
        CreatureRegistryElement mPlayer = null;

        while (mPlayer == null)
        {
            mPlayer = CreatureRegistry.FindByRole( CreatureRole.Player ).FirstOrDefault();
            yield return new WaitForEndOfFrame();
        }

        if (mPlayer != null)
        {
            CreatureRegistryElement mClosest = CreatureRegistry.FindClosestByRole( mPlayer.Stats.transform.position, hintTargetRole );

            if ( mClosest == null )
            {
                mCreatureAppearenceFeedDisposable =
                    CreatureRegistry.CreatureAppearenceFeed.Subscribe( OnCreatureAppeared );
            }
            else
            {
                AddHintTracer( mClosest.Stats );
            }
        }
    }

    public void EnableHint(BaseHintObjectTracer pTracer)
    {
        // Nothing is shown without a listener. After a hint is shown, CanShowHint stays false for
        // DelayBeforeEnabling seconds, so with 10 seconds another EnableHint within that time is
        // dropped.
        if (CanShowHint && HintEvent != null)
        {
            mCurrentHintTarget = pTracer.targetStats;
            mHintActive = true;
            StartCoroutine( DelayBeforeEnable() );
            HintEvent( hintTargetType, pTracer.targetStats, true );
        }
    }

    /// <summary>
    /// Unlike EnableHint this is not throttled and fires whenever a listener exists.
    /// </summary>
    public void DisableHint(BaseHintObjectTracer pTracer)
    {
        mCurrentHintTarget = null;
        mHintActive = false;
        if ( HintEvent != null )
        {
            HintEvent( hintTargetType, pTracer.targetStats, false );
        }
    }

    public void TargetDead(BaseHintObjectTracer pTracer)
    {
        if (hintObjectTracers.Contains(pTracer))
        {
            DisableHint( pTracer );
            Destroy( pTracer );
            hintObjectTracers.Remove( pTracer );
        }

        // Runs even when the tracer was not in the list.
        if (hintTargetQueueType == HintTargetQueueType.Consecutive)
        {
            FindClosestByRole();
        }
    }

    private void OnCreatureAppeared ( CreatureRegistryElement creatureRegistryElement )
    {
        if ( creatureRegistryElement.Stats.characterInfo.CreatureRole == hintTargetRole )
        {
            AddHintTracer( creatureRegistryElement.Stats );

            // In Consecutive mode only the first matching creature gets a tracer; otherwise every
            // matching arrival gets its own.
            if ( hintTargetQueueType == HintTargetQueueType.Consecutive )
            {
                mCreatureAppearenceFeedDisposable.Dispose();
            }
        }


    }

    private void AddHintTracer ( CharacterStatInteraction pCharacterStatInteraction )
    {
        BaseHintObjectTracer mTracer = null;
        // Tracers are added as components on this same GameObject; only Boss, Door and Tower have
        // a tracer type, so for any other role nothing is added.
        switch ( hintTargetRole )
        {
            case CreatureRole.Boss:
                mTracer = gameObject.AddComponent<BossHintObjectTracer>();
                break;

            case CreatureRole.Door:
                mTracer = gameObject.AddComponent<DoorHintObjectTracker>();
                break;

            case CreatureRole.Tower:
                mTracer = gameObject.AddComponent<TowerHintObjectTracker>();
                break;
        }

        if ( mTracer != null && !hintObjectTracers.Contains(mTracer) )
        {
            hintObjectTracers.Add( mTracer );
            mTracer.Init( this, pCharacterStatInteraction );
        }
    }

    private IEnumerator DelayBeforeEnable()
    {
        CanShowHint = false;
        yield return new WaitForSeconds( DelayBeforeEnabling );
        CanShowHint = true;
    }

    private void CleanUpHintTracers()
    {
        List<BaseHintObjectTracer> mTracers = new List<BaseHintObjectTracer>();

        // Removal is done in a second pass because changing a List during foreach throws
        // InvalidOperationException.
        foreach ( BaseHintObjectTracer pHintTracer in hintObjectTracers )
        {
            Destroy( pHintTracer );
            mTracers.Add( pHintTracer );
        }

        foreach ( BaseHintObjectTracer mTracer in mTracers )
        {
            hintObjectTracers.Remove( mTracer );
        }
    }

}
