/*
 * Resolves hits to registered creatures and applies damage or healing. The public DealDamage
 * overloads turn a collider, a game object or sets of raycast hits into target stats through
 * CreatureRegistry. They then pass to the private overload, which checks the role mask, rolls a
 * critical hit and a random spread, and computes the damage. It then publishes the result on
 * GlobalDamageFeed and notifies both source and target. Scene damage skips that path and calls
 * ReceiveDamageFromScene directly, filtered by model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using UnityEngine;
using Random = UnityEngine.Random;

public static class StaticLifeInteraction
{
    public static Subject<DamageDealPortion> GlobalDamageFeed
    {
        get { return mGlobalDamageFeed; }
    }
    // ReSharper disable once InconsistentNaming
    private static Subject<DamageDealPortion> mGlobalDamageFeed = new Subject<DamageDealPortion>();

    /// <summary>
    /// Spread in percent: with 5, each hit is scaled by a random factor between 0.95 and 1.05.
    /// </summary>
    public static float Fork = 5;

    /// <summary>
    /// The row index is the attacker's CreatureRole as an int and the column is the target's.
    /// CanAttack reads this table and treats indices of 7 or more as not allowed.
    /// </summary>
    public static bool[,] DamageMasks = new bool[7, 7]
    {
        { false, false, false, false, false, false, false },
        { false, false, true, false, false, true, false },
        { false, true, false, true, true, false, true },
        { false, false, true, false, false, false, false },
        { false, false, false, false, false, false, false },
        { false, false, false, false, false, false, false },
        { false, false, false, false, false, false, false }
    };

    /// <summary>
    /// The die takes 101 integer values from 0 to 100, and a roll at or below the truncated
    /// Critical value is a critical hit. For example, Critical 20 gives 21 winning values out of
    /// 101.
    /// </summary>
    private static bool CriticalHit(IBaseStats pBaseStats)
    {
        int mCriticalDie = Random.Range(0, 101);
        if (mCriticalDie <= (int)pBaseStats.Critical)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The list from FindByModelType is not filtered by life state, so every registered creature of
    /// the type is passed to ReceiveHeal.
    /// </summary>
    public static void HealTargetsOfModelType(ModelType pModelType, float pValue)
    {
        ICollection<CreatureRegistryElement> mCreatureRegistryElements = CreatureRegistry.FindByModelType(pModelType);

        foreach (CreatureRegistryElement mCreatureRegistryElement in mCreatureRegistryElements)
        {
            mCreatureRegistryElement.Stats.ReceiveHeal(pValue);
        }
    }

    public static void PercentuallyHealTargetsOfModelType(ModelType pModelType, int pPercents)
    {
        ICollection<CreatureRegistryElement> mCreatureRegistryElements = CreatureRegistry.FindByModelType(pModelType);

        foreach (CreatureRegistryElement mCreatureRegistryElement in mCreatureRegistryElements)
        {
            mCreatureRegistryElement.Stats.ReceivePercentualHeal(pPercents);
        }
    }

    /// <summary>
    /// Colliders of unregistered objects are ignored. pPartOfDamage scales the final damage, so 0.5
    /// halves it.
    /// </summary>
    public static void DealDamage(CharacterStatInteraction pSourceStats, Collider pTargetCollider, IWeaponInfo pWeaponInfo, float pPartOfDamage = 1.0f)
    {
        CreatureRegistryElement mCreatureRegistryElement = CreatureRegistry.FindByCollider(pTargetCollider);
        if (mCreatureRegistryElement != null && CanAttack(pSourceStats, mCreatureRegistryElement.Stats))
        {
            DealDamage(pSourceStats, mCreatureRegistryElement.Stats, pWeaponInfo, pPartOfDamage);
        }
    }

    /// <summary>
    /// Each ray's hits are sorted nearest first and read until the first collider that does not
    /// belong to a registered creature, which blocks the ray beyond it. Melee damages every
    /// distinct creature any ray reached, at full strength. Ranged weapons share damage by rays.
    /// FirstOnly counts only each ray's nearest creature, All counts every creature in a ray's
    /// list, and each target gets that ray count divided by the total number of rays.
    /// </summary>
    public static void DealDamage(CharacterStatInteraction pSourceStats, List<IEnumerable<RaycastHit>> pRaycastHitses, IWeaponInfo pWeaponInfo)
    {
        var mRayCount = pRaycastHitses.Count;
        List<List<CharacterStatInteraction>> mAffectedStats = new List<List<CharacterStatInteraction>>();

        for (int i = 0; i < pRaycastHitses.Count; i++)
        {
            List<CharacterStatInteraction> mAffectedStatsEntry = new List<CharacterStatInteraction>();
            var mOrdered = pRaycastHitses[i].OrderBy(item => item.distance);
            foreach (var mRaycastHit in mOrdered)
            {
                CreatureRegistryElement mTarget = CreatureRegistry.FindByCollider(mRaycastHit.collider);
                if (mTarget != null)
                {
                    mAffectedStatsEntry.Add(mTarget.Stats);
                }
                else
                {
                    break;
                }
            }
            mAffectedStats.Add(mAffectedStatsEntry);
        }

        switch (pWeaponInfo.WeaponRange)
        {
            case WeaponRange.Melee:
                var mUniques = mAffectedStats.Where(b => b.Count > 0).SelectMany(b => b, (b, c) => c);
                foreach (var characterStatInteraction in mUniques.Distinct())
                {
                    DealDamage(pSourceStats, characterStatInteraction, pWeaponInfo, 1.0f);
                }
                break;
            case WeaponRange.Ranged:
                switch (pWeaponInfo.WeaponPenetration)
                {
                    case WeaponPenetration.FirstOnly:
                        // Rays that reached no creature yield null and form a null group, which is
                        // skipped, but they still count in mRayCount. For example, 4 rays with 3
                        // first hitting A and 1 hitting nothing give A 3/4 of the damage.
                        var mGroupBy = mAffectedStats.Select(x => x.FirstOrDefault()).GroupBy(x => x);
                        foreach (var mGroup in mGroupBy)
                        {
                            if (mGroup.Key != null)
                            {
                                DealDamage(pSourceStats, mGroup.Key, pWeaponInfo, (float)mGroup.Count() / mRayCount);
                            }
                        }
                        break;
                    case WeaponPenetration.All:
                        // Pairs each distinct creature with every ray list that contains it, so
                        // the group size is the number of rays that reached it. For example, 4
                        // rays with B in 2 lists give B 0.5.
                        var mAll = from mEntry in mAffectedStats.SelectMany(x => x).Distinct() from mList in mAffectedStats where mList.Contains(mEntry) select new { mEntry, mList };
                        var mAllGroup = mAll.GroupBy(x => x.mEntry);
                        foreach (var mGroup in mAllGroup)
                        {
                            DealDamage(pSourceStats, mGroup.Key, pWeaponInfo, (float)mGroup.Count() / mRayCount);
                        }
                        break;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public static void DealDamage(CharacterStatInteraction pSourceStats, GameObject pTargetGO, IWeaponInfo pWeaponInfo)
    {
        CreatureRegistryElement mCreatureRegistryElement = CreatureRegistry.FindByGameObject(pTargetGO);
        if (mCreatureRegistryElement != null)
        {
            DealDamage(pSourceStats, mCreatureRegistryElement.Stats, pWeaponInfo, 1.0f);
        }
    }

    /// <summary>
    /// Nothing happens while LevelEventsBlocked is set or while the roles may not attack. For
    /// example, weapon Damage 10, source Damage 100, target Protection 20, no critical hit, spread
    /// factor 1 and pPartOfDamage 1 give 10 × 1 × 0.8 = 8. A critical hit makes it 12.
    /// </summary>
    private static void DealDamage(CharacterStatInteraction pSourceStats, CharacterStatInteraction pTargetStats, IWeaponInfo pUsedWeapon, float pPartOfDamage)
    {
        if (LevelEvents.LevelEventsBlocked) return;
        if (!CanAttack(pSourceStats, pTargetStats)) return;

        bool mCriticalHit = CriticalHit(pSourceStats.mBaseStats);
        float mCriticalMultiplier = mCriticalHit ? 1.5f : 1;

        float mDamageFork = 1f + Random.Range(-Fork / 100, Fork / 100);

        float damage = pUsedWeapon.Damage * (pSourceStats.mBaseStats.Damage / 100f) * mCriticalMultiplier *
                       pPartOfDamage * mDamageFork * (1 - (pTargetStats.mBaseStats.Protection / 100f));

        // The feed is published before DamageDealed and ReceiveDamage run, so subscribers see the
        // hit before either call.
        GlobalDamageFeed.OnNext(new DamageDealPortion()
        {
            DamageDealt = damage,
            IsCritical = mCriticalHit,
            SourceStats = pSourceStats,
            TargetStats = pTargetStats,
            UsedWeapon = pUsedWeapon
        });
        pSourceStats.DamageDealed(pTargetStats, damage, pUsedWeapon);
        pTargetStats.ReceiveDamage(damage, pSourceStats, pUsedWeapon, mCriticalHit);
    }

    /// <summary>
    /// Bypasses role masks, critical hits, spread and the global feed. The target, found through
    /// its game object or an ancestor, is damaged only if its model type is in pDamagedTypes.
    /// </summary>
    public static void SceneDealDamage(int pDamagerId, SceneDamagerType pSceneDamagerType, GameObject pTargetGameObject, List<ModelType> pDamagedTypes, float pDamage)
    {
        CreatureRegistryElement mTargetCreatureRegistryElement = CreatureRegistry.FindByGameObject(pTargetGameObject);
        if (mTargetCreatureRegistryElement == null) return;

        CharacterStatInteraction mTargetStats = mTargetCreatureRegistryElement.Stats;

        if (pDamagedTypes.Contains(mTargetStats.characterInfo.ModelType))
        {
            mTargetStats.ReceiveDamageFromScene(pSceneDamagerType, pDamage);
        }
    }

    /// <summary>
    /// Works like the game object overload, except that the target must be found by an exact
    /// registered collider.
    /// </summary>
    public static void SceneDealDamage(int pDamagerId, SceneDamagerType pSceneDamagerType, Collider pTargetCollider, List<ModelType> pDamagedTypes, float pDamage)
    {
        CreatureRegistryElement mTargetCreatureRegistryElement = CreatureRegistry.FindByCollider(pTargetCollider);
        if (mTargetCreatureRegistryElement == null) return;

        CharacterStatInteraction mTargetStats = mTargetCreatureRegistryElement.Stats;

        if (pDamagedTypes.Contains(mTargetStats.characterInfo.ModelType))
        {
            mTargetStats.ReceiveDamageFromScene(pSceneDamagerType, pDamage);
        }
    }

    public static bool CanAttack(int pSource, int pTarget)
    {
        if (pSource >= DamageMasks.GetLength(0) || pTarget >= DamageMasks.GetLength(0)) return false;
        return DamageMasks[pSource, pTarget];
    }

    public static bool CanAttack(CharacterStatInteraction pSourceStats, CharacterStatInteraction pTargetStats)
    {
        return CanAttack((int) pSourceStats.characterInfo.CreatureRole, (int) pTargetStats.characterInfo.CreatureRole);
    }
}
