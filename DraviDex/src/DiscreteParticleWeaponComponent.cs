/*
 * Weapon that fires a fresh damaging element on every attack. The element is spawned at the
 * particle source facing the owner's direction. It is given the attacker's stats and the weapon's
 * damage and range, then shot.
 */
using UnityEngine;

[RequireEditor(typeof(DiscreteParticleWeaponComponent))]
public class DiscreteParticleWeaponComponent : AbstractWeaponComponent
{
    public override void Attack(CharacterStatInteraction pCharacterStatInteraction)
    {
        // `DamagingElement` is set only when the asynchronous load in `SetDamagingElement`
        // completes; until then attacks log an error and do nothing.
        if (DamagingElement == null)
        {
            Debug.LogError("Damaging element gameobject is null");
            return;
        }

        var damagingInstance = StaticResourceManager.ResourceManager.SpawnDamagingElement(WeaponInfo.WeaponName,
                                                                                           mWeaponParticleSource.
                                                                                               position,
                                                                                           Root.transform.rotation);

        if ( damagingInstance == null)
        {
            // Nothing happens if the resource manager returns no instance.
            return;
        }

        var damagingElement = damagingInstance.GetComponentInChildren<DamagingElement>();

        if (damagingElement == null)
        {
            Debug.LogError("DamagingElement component is null");
            return;
        }
        damagingElement.Prepare(pCharacterStatInteraction, WeaponInfo.Damage, WeaponInfo.Range);
        damagingElement.Shoot(this);

    }
}
