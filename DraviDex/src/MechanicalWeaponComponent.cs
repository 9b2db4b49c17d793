/*
 * Hitscan weapon. It spawns a damaging element at the particle source and casts a row of parallel
 * rays along the owner's forward direction, one unit above the owner and spanning twice the damage
 * radius sideways. Every hit along every ray is collected and passed to
 * `StaticLifeInteraction.DealDamage` with the attacker's stats and weapon info.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireEditor(typeof(MechanicalWeaponComponent))]
public class MechanicalWeaponComponent : AbstractWeaponComponent
{
    public override void Attack(CharacterStatInteraction pCharacterStatInteraction)
    {
        var damagingInstance = StaticResourceManager.ResourceManager.SpawnDamagingElement(WeaponInfo.WeaponName,
                                                                                           mWeaponParticleSource.
                                                                                               position,
                                                                                           Root.transform.rotation);

        // 7 intervals give 8 ray origins. Their sideways offset is -r + 2r·i/7, so for radius r =
        // 1.4 they run from -1.4 at i = 0 through -1.0 at i = 1 to +1.4 at i = 7.
        var iterations = 7;


        var startPositions = new Vector3[iterations + 1];
        for (int i = 0; i < startPositions.Length; i++)
        {
            startPositions[i] = Root.transform.position + Root.transform.up * 1 - Root.transform.right * WeaponInfo.WeaponDamageRadius + Root.transform.right * WeaponInfo.WeaponDamageRadius * i / iterations * 2;
        }

        var resultHits = new List<IEnumerable<RaycastHit>>();
        for (int i = 0; i < startPositions.Length; i++)
        {
            var ray = new Ray(startPositions[i], Root.transform.forward);
            // `RaycastAll` returns every collider along the ray up to the weapon's range, not just
            // the first one.
            var hit = Physics.RaycastAll(ray, WeaponInfo.Range);
            resultHits.Add(hit);
        }

        StaticLifeInteraction.DealDamage(pCharacterStatInteraction, resultHits, WeaponInfo);
    }
}
