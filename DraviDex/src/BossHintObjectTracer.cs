/*
 * Tracing subscribes to the boss's damage events and shows the hint at once; each hit hides it and
 * restarts a single delay coroutine, so the hint returns only after the last hit.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Hides the hint while the boss is being hit and shows it again once DelayBeforeHint seconds
/// pass without a hit.
/// </summary>
public class BossHintObjectTracer : BaseHintObjectTracer
{
    public float DelayBeforeHint = 15.0f;
    public bool DelayCoroutineRunning;

    protected override void TraceTarget ()
    {
        targetStats.OnDamageReceived += TargetStatsOnOnDamageReceived;
        EnableHint();
    }

    private void TargetStatsOnOnDamageReceived ( CharacterStatInteraction osourcestats , float pdamage , IWeaponInfo pweaponinfo , bool pcriticalhit )
    {
        DisableHint();
        if(!gameObject.activeSelf)
        {
            Destroy( this );
        }

        if (DelayCoroutineRunning)
        {
            // Stopping by name works because the coroutine is started by the same string name;
            // this keeps at most one pending re-enable.
            StopCoroutine( "DelayBeforeNextHint" );
        }
        StartCoroutine( "DelayBeforeNextHint" );
    }

    private IEnumerator DelayBeforeNextHint ()
    {
        DelayCoroutineRunning = true;
        yield return new WaitForSeconds( DelayBeforeHint );
        EnableHint();
    }

    public override void OnDestroy ()
    {
        base.OnDestroy();
        targetStats.OnDamageReceived -= TargetStatsOnOnDamageReceived;
    }



}
