/*
 * Melee weapon that sweeps two rows of forward rays, one at 0.2 above the owner and one at
 * `NPCTargeting.CastHeigth`. Each row spans twice the damage radius sideways. All hits are passed
 * to `StaticLifeInteraction.DealDamage`, and each ray is drawn in red for one second for
 * debugging.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireEditor(typeof(MeleeWeaponComponent))]
public class MeleeWeaponComponent : AbstractWeaponComponent
{
    private float CastHeigth
    {
        get { return NPCTargeting.CastHeigth; }
    }

    public override void Attack(CharacterStatInteraction pCharacterStatInteraction)
    {
        var iterations = 2;

        var rayIterationPerSegment = 5;

        // 2 rows × (5 + 1) gives 12 origins: indices 0–5 form the low row and 6–11 the high row.
        var startPositions = new Vector3[iterations * (rayIterationPerSegment + 1)];

        for (int i = 0; i < startPositions.Length / 2; i++)
        {
            // The offset is -r + 2r·i/5, so i = 0 gives -r, i = 5 gives +r, and i = 2 with r = 1
            // gives -0.2.
            startPositions[i] = Root.transform.position + Root.transform.up * 0.2f - Root.transform.right * WeaponInfo.WeaponDamageRadius + Root.transform.right * WeaponInfo.WeaponDamageRadius * i / rayIterationPerSegment * 2;
        }
        for (int i = startPositions.Length / 2; i < startPositions.Length; i++)
        {
            // Subtracting 6 maps indices 6–11 back to 0–5, so i = 11 gives -r + 2r·5/5 = +r.
            startPositions[i] = Root.transform.position + Root.transform.up * CastHeigth - Root.transform.right * WeaponInfo.WeaponDamageRadius + Root.transform.right * WeaponInfo.WeaponDamageRadius * (i - (rayIterationPerSegment + 1))/ rayIterationPerSegment * 2;
        }

        var resultHits = new List<IEnumerable<RaycastHit>>(startPositions.Length);
        for (int i = 0; i < startPositions.Length; i++)
        {
            var ray = new Ray(startPositions[i], Root.transform.forward);
            Debug.DrawRay(startPositions[i], Root.transform.forward * WeaponInfo.Range, Color.red, 1f);
            var hit = Physics.RaycastAll(ray, WeaponInfo.Range);
            resultHits.Add(hit);
        }

        StaticLifeInteraction.DealDamage(pCharacterStatInteraction, resultHits, WeaponInfo);
    }
}
