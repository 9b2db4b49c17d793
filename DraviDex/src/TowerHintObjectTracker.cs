/*
 * Shows the tower hint when the traced tower takes damage while the player is outside
 * HintEnableRadius, and hides it when a periodic check finds the player inside. The damage feed
 * subscription is made in Awake, before Init assigns the target; TraceTarget starts the distance
 * check, which runs every DistanceMeasurementAttemptDelay seconds while the component is enabled.
 */
using System;
using System.Collections;
using UnityEngine;

public class TowerHintObjectTracker : BaseHintObjectTracer
{
    private IDisposable mGlobalDamageFeedDisposable;
    public float HintEnableRadius = 15.0f;
    public float DistanceMeasurementAttemptDelay = 0.5f;

    private void Awake ()
    {
        mGlobalDamageFeedDisposable = StaticLifeInteraction.GlobalDamageFeed.Subscribe( OnGlobalDamageReceived );
    }

    private void OnGlobalDamageReceived ( DamageDealPortion damageDealPortion )
    {
        if (damageDealPortion.TargetStats == targetStats)
        {
            if ( playerStats != null && targetStats != null )
            {
                // Squared distances avoid a square root: with radius 15 the threshold is 225, so a
                // player 20 units away (400) gets the hint.
                if ( Vector3.SqrMagnitude( targetStats.transform.position - playerStats.transform.position ) > HintEnableRadius*HintEnableRadius )
                {
                    EnableHint();
                }
            }
            else
            {
                Debug.Log( "Player stats or target stats are null" );
            }
        }
    }

    private IEnumerator DistanceMeasurer()
    {
        // Checks enabled, so disabling the component ends the loop at its next wake.
        while ( enabled )
        {
            yield return new WaitForSeconds( DistanceMeasurementAttemptDelay );
            if ( playerStats != null && targetStats != null )
            {
                if ( Vector3.SqrMagnitude( targetStats.transform.position - playerStats.transform.position ) < HintEnableRadius * HintEnableRadius )
                {
                    DisableHint();
                }
            }
            else
            {
                Debug.Log( "Player stats or target stats are null" );
            }
        }
    }

    protected override void TraceTarget ()
    {
        StartCoroutine( DistanceMeasurer() );
    }

    public override void OnDestroy ()
    {
        base.OnDestroy();
        if (mGlobalDamageFeedDisposable != null)
        {
            mGlobalDamageFeedDisposable.Dispose();
        }
    }
}
