/*
 * Shows the door hint once tracing starts and hides it at the door's first hit, after which it
 * stops listening for damage.
 */
using UnityEngine;

public class DoorHintObjectTracker : BaseHintObjectTracer
{
    protected override void TraceTarget ()
    {
        targetStats.OnDamageReceived += TargetStatsOnOnDamageReceived;
        EnableHint();
    }

    private void TargetStatsOnOnDamageReceived ( CharacterStatInteraction oSourceStats, float pDamage, IWeaponInfo pWeaponInfo, bool pCriticalHit )
    {
        DisableHint();
        targetStats.OnDamageReceived -= TargetStatsOnOnDamageReceived;
    }
}
