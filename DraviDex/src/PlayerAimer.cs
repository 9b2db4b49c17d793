/*
 * Offers aim assistance to the player before each attack. If auto-aim is on in game settings and
 * the weapon is neither melee nor a constant particle, it casts rays in a narrow forward fan. It
 * then raises AimHelp with the first attackable creature found. The auto-aim flag is read in
 * SecondRun and kept current through a settings subscription that OnDisable disposes.
 */
using System.Linq;
using System;
using DraviDex;
using Ninject;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using UnityEngine;

public class PlayerAimer : BaseComponent
{
    private const float mCheckDegreDelta = 6.5f;
    private const int mCheckAmount = 4;
    private bool AimEnabledInSettings;
    private IGameSettings mGameSettings;
    private IDisposable mGameSettingsDisposable;

    public event AimHelpEventHandler AimHelp;

    private bool AimAllowed
    {
        get
        {
            return AimEnabledInSettings &&
            characterWeaponHolder.UsableWeapon.WeaponInfo.WeaponRange != WeaponRange.Melee &&
            characterWeaponHolder.UsableWeapon.WeaponInfo.WeaponType != WeaponType.ConstantParticle;
        }
    }

    public override void SecondRun()
    {
        base.SecondRun();
        mBaseActionScript.OnPreAttack += BaseActionScriptOnPreAttack;
        mGameSettings = UNinja.UKernel.Locator.Get<IGameSettings>();
        AimEnabledInSettings = mGameSettings.AutoAim;
        mGameSettingsDisposable = mGameSettings.OnPropertyChanged(item => item.AutoAim, OnGameSettingsChanged);
    }

    private void OnDisable()
    {
        if(mGameSettingsDisposable != null) mGameSettingsDisposable.Dispose();
    }

    private void OnGameSettingsChanged(IGameSettings pGameSettings)
    {
        AimEnabledInSettings = pGameSettings.AutoAim;
    }

    private void BaseActionScriptOnPreAttack()
    {
        if (!AimAllowed) return;
        CharacterStatInteraction myEnemy = TargetSpotted();
        if (myEnemy != null && AimHelp != null) AimHelp(myEnemy);
    }

    private CharacterStatInteraction TargetSpotted()
    {
        Vector3[] raydirections = TargetsInArc(mCheckAmount, mCheckDegreDelta);
        Vector3 rayPosition = transform.position + transform.up*1;

        // Rays are tried in fan order and only each ray's nearest hit counts, so an obstacle in
        // front hides creatures behind it.
        foreach (var raydirection in raydirections)
        {
            RaycastHit[] hits = Physics.RaycastAll(rayPosition, raydirection, characterWeaponHolder.UsableWeapon.WeaponInfo.Range);
            if (hits.Length > 0)
            {
                RaycastHit nearestHit = hits.OrderBy(hit => hit.distance).FirstOrDefault();
                var spotted = CreatureRegistry.FindByCollider(nearestHit.collider);
                if (spotted != null && StaticLifeInteraction.CanAttack(characterStatInteraction, spotted.Stats))
                {
                    return spotted.Stats;
                }
            }
        }
        return null;
    }

    Vector3[] TargetsInArc(int pRayAmont,float pDegreeDelta)
    {
        Vector3[] rayDirections = new Vector3[pRayAmont];

        for (int i = 0; i < mCheckAmount; i++)
        {
            // Spreads rays evenly from +pDegreeDelta to -pDegreeDelta about the up axis; with 4
            // rays and 6.5 degrees the angles are 6.5, about 2.17, about -2.17 and -6.5.
            float degreValue = pDegreeDelta - pDegreeDelta*2/(pRayAmont-1)*i;
            // Each direction is built in local space and converted to world space by this
            // transform.
            rayDirections[i] = transform.TransformDirection(Quaternion.AngleAxis(degreValue, Vector3.up) * Vector3.forward);
        }
        return rayDirections;
    }
    public delegate void AimHelpEventHandler(CharacterStatInteraction pSelectedTarget);
}
