/*
 * Base for components that watch one target creature and switch a hint on or off through
 * HintEvents. Init must run first: it stores the target, subscribes to its death, records the
 * player if one is already registered and calls the subclass's TraceTarget, then listens for
 * players appearing and for player model changes. A model change nulls the player stats and sets a
 * flag, so the next player appearance only refreshes the stats instead of tracing again. On target
 * death the tracer reports to HintEvents and destroys itself.
 */
using System;
using System.Linq;
using DraviDex.Spawners;
using UnityEngine;

public abstract class BaseHintObjectTracer : MonoBehaviour
{
    public CharacterStatInteraction targetStats;
    public CharacterStatInteraction playerStats;
    public bool PlayerChangingModel;

    public HintEvents hintEvents;
    private IDisposable mCreatureAppearanceDisposable;
    public bool HintEnabled;

    protected abstract void TraceTarget();

    public void EnableHint()
    {
        hintEvents.EnableHint( this );
        HintEnabled = true;
    }
    
    public void DisableHint()
    {
        // Only tells HintEvents when the hint was on, so repeated disables raise no extra hint
        // event.
        if ( HintEnabled )
        {
            hintEvents.DisableHint( this );
        }
        HintEnabled = false;
    }

    public void Init(HintEvents pHintEvents, CharacterStatInteraction pTargetStats)
    {
        hintEvents = pHintEvents;
        targetStats = pTargetStats;
        SubscribeToDeath();

        CreatureRegistryElement mPlayerElement = CreatureRegistry.FindByRole( CreatureRole.Player ).FirstOrDefault();
        if (mPlayerElement != null)
        {
            playerStats = mPlayerElement.Stats;
            TraceTarget();
        }

        mCreatureAppearanceDisposable = CreatureRegistry.CreatureAppearenceFeed.Subscribe( OnCreatureRegistryCreatureAppearance );
        PlayerSpawner.ModelChanging += PlayerSpawnerOnModelChanging;

    }

    private void OnCreatureRegistryCreatureAppearance (CreatureRegistryElement item)
    {
        if (item.Stats.characterInfo.CreatureRole == CreatureRole.Player)
        {
            if ( PlayerChangingModel )
            {
                PlayerChangingModel = false;
            }
            else
            {
                TraceTarget();
            }
            playerStats = item.Stats;
        }
    }


    private void PlayerSpawnerOnModelChanging ( object sender, EventArgs eventArgs )
    {
        PlayerChangingModel = true;
        playerStats = null;
    }

    private void SubscribeToDeath ()
    {
        targetStats.OnDeath += TargetStatsOnOnDeath;
    }

    private void TargetStatsOnOnDeath ( CharacterStatInteraction pCharacterStatInteraction, DeathCause pDeathCause )
    {
        hintEvents.TargetDead( this );
        Destroy( this );
    }

    /// <summary>
    /// Disabling unsubscribes the same way as destroying; OnDestroy reads targetStats, so it relies
    /// on Init having set it.
    /// </summary>
    public void OnDisable()
    {
        OnDestroy();
    }

    public virtual void OnDestroy ()
    {
        PlayerSpawner.ModelChanging -= PlayerSpawnerOnModelChanging;
        targetStats.OnDeath -= TargetStatsOnOnDeath;

        if (mCreatureAppearanceDisposable != null)
        {
            mCreatureAppearanceDisposable.Dispose();
        }
    }

}
