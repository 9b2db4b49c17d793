/*
 * Runs timed and instant perks for a player character, along with the stat modifiers, pickups,
 * drop choice and dependency binding around them. A pickup tagged Perk reaches
 * CharacterPerkManager.Add through a trigger. Add either starts a PerkEntry or extends an active
 * entry of the same effect type. PerkEntry maps each effect type to a call on the manager's
 * mPerkable, and a coroutine ticking once per second undoes the effect when the time runs out.
 * ModifiableFloat subclasses record each change per changer so it can be reversed exactly.
 * PerkOperations decides from level-filtered weights whether a character drops a perk, and which
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DraviDex;
using DraviDex.Data;
using UNinja;
using Ninject;
using Random = UnityEngine.Random;

[RequireEditor(typeof(CharacterPerkManager))]

public class CharacterPerkManager : BaseComponent
{
    /// <summary>
    /// Being static, the list is shared by every manager and outlives any one instance; only a
    /// level abort replaces it. Only perks with a positive duration are stored here.
    /// </summary>
    [ViewField]
    public static List<PerkEntry> PerkEntries = new List<PerkEntry>();

    public static event PerkUsage OnPerkUsed;
    public static event PerkUsage OnPerkEffectWearsOff; 

    public static bool NextRespawnIsModelChange;

    public void OnTriggerEnter(Collider mCollider)
    {
        // Uses the root object, so a collider on any child of the pickup counts; PerkTaken
        // destroys the pickup only after the effect is applied.
        GameObject tempGameObject = mCollider.gameObject.transform.root.gameObject;
        if (tempGameObject.tag == "Perk")
        {
            PerkHolder tempPerkHolder = tempGameObject.GetComponent<PerkHolder>();
            if (tempPerkHolder != null && tempPerkHolder.perkInfo != null)
            {
                Add(tempPerkHolder.perkInfo);
                tempPerkHolder.PerkTaken();
            }
        }
    }

    public override void SecondRun()
    {
        base.SecondRun();
        StartCoroutine(EntryTraverser());
        LevelEvents.OnLevelAborted += LevelEventsOnOnLevelAborted;
        GameEvents.OnPlayerResurrect += GameEventsOnOnPlayerResurrect;
    }

    void GameEventsOnOnPlayerResurrect(object sender, EventArgs eventArgs)
    {
        if (LevelOperations.CurrentLevelInfo != null && LevelOperations.CurrentLevelInfo.Value.LevelMissionType != LevelMissionType.MainMenu)
        {
            // The PerkInfoHolder asset must contain a perk with exactly this name for the grant to
            // find it.
            Add(PerkInfoHolder.Instance.perkInfos.FirstOrDefault(item => item.PerkName == "Respawn Invulnerability"));
        }
    }

    void OnDisable()
    {
        LevelEvents.OnLevelAborted -= LevelEventsOnOnLevelAborted;
        GameEvents.OnPlayerResurrect -= GameEventsOnOnPlayerResurrect;
    }

    private void LevelEventsOnOnLevelAborted(object sender, EventArgs eventArgs)
    {
        // Listeners are told that every stored effect wore off, then the list is replaced with an
        // empty one so no entry carries into the next level.
        foreach (PerkEntry perkEntry in PerkEntries)
        {
            if(OnPerkEffectWearsOff != null)
            {
                OnPerkEffectWearsOff(perkEntry.PerkInfo, null);
            }
        }

        PerkEntries = new List<PerkEntry>();
    }

    public void Add(PerkInfo pPerkInfo)
    {
        PerkEntry perkEntry;
        // Entries match by effect type, not by PerkInfo, so a second speed perk only adds its
        // duration to the running entry and its own value is not applied.
        if (!PerkActive(pPerkInfo, out perkEntry))
        {
            perkEntry = new PerkEntry() {PerkInfo = pPerkInfo, characterPerkManager = this};
            // Instant perks, with a duration of 0 or less, run their start operation but are never
            // stored, so they are never found as active and every pickup applies them again.
            if (pPerkInfo.PerkEffectDuration > 0f)
            {
                PerkEntries.Add(perkEntry);
                // The duration is truncated to whole ticks of EntryTraverser: 2.9 becomes 2.
                perkEntry.TimeLeft = (int) pPerkInfo.PerkEffectDuration;
            }
            perkEntry.OperationsOnStart(this);
        }
        else
        {
            perkEntry.TimeLeft += (int)pPerkInfo.PerkEffectDuration;
        }

        if(OnPerkUsed != null)
        {
            OnPerkUsed(pPerkInfo, null);
        }
    }

    /// <summary>
    /// Returns the first stored entry with the same effect type; the out value is null when none
    /// matches.
    /// </summary>
    private bool PerkActive(PerkInfo pPerkInfo, out PerkEntry oPerkEntry)
    {
        for (int i = 0; i < PerkEntries.Count; i++)
        {
            if (PerkEntries[i].PerkInfo.PerkEffectType == pPerkInfo.PerkEffectType)
            {
                oPerkEntry = PerkEntries[i];
                return true;
            }
        }
        oPerkEntry = null;
        return false;
    }

    private IEnumerator EntryTraverser()
    {
        while (true)
        {
            List<PerkEntry> mPerkEntriesToDelete = new List<PerkEntry>();
            // Expired entries are only collected here and removed in a second pass, because
            // removing from PerkEntries while enumerating it would throw.
            foreach (PerkEntry mPerkEntry in PerkEntries)
            {
                mPerkEntry.TimeLeft--;
                // An entry ends on the tick after it reaches zero. TimeLeft 3 goes 2, 1, 0, -1 and
                // is removed on the fourth tick, three to four seconds after Add depending on
                // where that tick falls.
                if (mPerkEntry.TimeLeft < 0)
                {
                    mPerkEntriesToDelete.Add(mPerkEntry);
                }
            }

            foreach (PerkEntry mPerkEntry in mPerkEntriesToDelete)
            {
                // Reverses the effect before listeners are told and before the entry is removed.
                mPerkEntry.OperationsOnEnd();
                if (OnPerkEffectWearsOff != null)
                {
                    OnPerkEffectWearsOff(mPerkEntry.PerkInfo, null);
                }
                PerkEntries.Remove(mPerkEntry);
            }

            yield return new WaitForSeconds(1f);
        }
    }
}

[Serializable]
public class PercentuallyModifiableFloat : ModifiableFloat
{
    public PercentuallyModifiableFloat(float pValue) : base(pValue)
    {
    }

    /// <summary>
    /// Percentages below 0.1 are ignored, and each changer applies once. The delta comes from the
    /// current Value and is stored for ChangeValueBack. Example: Value 200, changer A at 10 gives
    /// 220, changer B at 10 gives 242, and reverting A subtracts 20 to leave 222.
    /// </summary>
    public override void ChangeValue(object pChanger, float pPercentage)
    {
        if (pPercentage < 0.1f)
            return;

        if (pPercentage > 0f)
        {
            float changeValue;
            if (!FutureChange.TryGetValue(pChanger, out changeValue))
            {
                float ChangeRate = Value*(pPercentage/100f);
                Value += ChangeRate;
                FutureChange.Add(pChanger, ChangeRate);
            }
        }
        else
        {
            float ChangeRate = -Value*(pPercentage/100f);
            Value += ChangeRate;
            FutureChange.Add(pChanger, ChangeRate);
        }
    }

    public override void ChangeValueBack(object pChanger)
    {
        float changeValue;
        if (FutureChange.TryGetValue(pChanger, out changeValue))
        {
            Value -= changeValue;
            FutureChange.Remove(pChanger);
        }
    }
}

[Serializable]
public class NumericallyModifiableFloat : ModifiableFloat
{
    public NumericallyModifiableFloat(float pValue) : base(pValue)
    {
    }

    /// <summary>
    /// The amount recorded for a changer is what ChangeValueBack later subtracts.
    /// </summary>
    public override void ChangeValue(object pChanger, float pValue)
    {
        Value += pValue;
        if (!FutureChange.ContainsKey(pChanger))
        {
            FutureChange.Add(pChanger, pValue);
        }
    }

    public override void ChangeValueBack(object pChanger)
    {
        float changeValue;
        if (FutureChange.TryGetValue(pChanger, out changeValue))
        {
            Value -= changeValue;
            FutureChange.Remove(pChanger);
        }
    }
}

/// <summary>
/// Value is the current figure and BaseValue the one it was built with. FutureChange holds, for
/// each changer object, the delta that ChangeValueBack removes; reverting an unknown changer
/// changes nothing.
/// </summary>
[Serializable]
public abstract class ModifiableFloat
{
    [SerializeField] [ViewField] public float BaseValue;

    [ViewField] [SerializeField] public float Value;

    [ViewField] protected Dictionary<object, float> FutureChange = new Dictionary<object, float>();

    protected ModifiableFloat(float pValue)
    {
        BaseValue = Value = pValue;
    }

    public abstract void ChangeValue(object pChanger, float pValue);
    public abstract void ChangeValueBack(object pChanger);
}

public class NewPerkExecutor : BaseComponent, IPerkable 
{
    public delegate void LifeStealing();
    public event LifeStealing OnLifeSteal;

    private int mLifeSteal;
    
    public int SkullAmount
    {
        get { return mSkullAmount; }
        // The assignment is dropped while HudData is null, so SecondRun must fetch HudData before
        // it restores the count.
        private set
        {
            if (HudData != null)
            {
                mSkullAmount = value;
                HudData.Skull = value;
            }
        }
    }

    private DraviDex.Data.HudData HudData;

    private int mSkullAmount;

    public override void SecondRun()
    {
        base.SecondRun();
        HudData = UKernel.Locator.Get<HudData>();
        // Restores skulls carried over by the death or model-change handlers, then clears the
        // carried value so it is used only once.
        SkullAmount = PlayerValueStorage.Skulls != null ? PlayerValueStorage.Skulls.Value : 0;
        PlayerValueStorage.Skulls = null;

        DraviDex.Spawners.PlayerSpawner.ModelChanging += PlayerSpawnerOnModelChanging;
        GameEvents.OnPlayerDeath += GameEventsOnOnPlayerDeath;
        LevelEvents.OnLevelLost += LevelEventsOnOnLevelLost;
        LevelEvents.OnLevelPreStart += LevelEventsOnOnLevelPreStart;
        LevelEvents.LevelStarting += LevelEventsOnOnLevelPreStart;
    }

    private void LevelEventsOnOnLevelPreStart(object sender, EventArgs eventArgs)
    {
        SkullAmount = 0;
    }

    private void LevelEventsOnOnLevelLost(object sender, EventArgs eventArgs)
    {
        PlayerValueStorage.Skulls = null;
        SkullAmount = 0;
    }

    private void GameEventsOnOnPlayerDeath(CharacterStatInteraction pCharacterStatInteraction)
    {
        // Saves the count so the next SecondRun restores it after respawn; a lost level clears it
        // again.
        PlayerValueStorage.Skulls = new SimpleWrapper<int>(mSkullAmount);
    }

    private void PlayerSpawnerOnModelChanging(object sender, EventArgs eventArgs)
    {
        // An inactive executor leaves the carried count untouched.
        if (!gameObject.activeSelf)
            return;

        PlayerValueStorage.Skulls = new SimpleWrapper<int>(SkullAmount);
    }

    public void CharacterPercentualHeal(int pHealth)
    {
        characterStatInteraction.ReceivePercentualHeal(pHealth);
        
    }

    public void CharacterHeal(int pHealth)
    {
        characterStatInteraction.ReceiveHeal(pHealth);
    }

    public void TowerHeal(int pHealth)
    {
        StaticLifeInteraction.PercentuallyHealTargetsOfModelType(ModelType.Tower, pHealth);
    }

    public void ChangeMovementSpeed(PerkInfo pPerkInfo, bool pOperation, int pByPercentage = 0)
    {
        if (pOperation)
        {
            // The same PerkInfo is passed to ChangeStat and to ChangeStatBack, so it identifies
            // the change when it is reversed.
            mBaseStats.ChangeStat(pPerkInfo, StatType.Speed, pByPercentage);
        }
        else
        {
            mBaseStats.ChangeStatBack(pPerkInfo, StatType.Speed);
        }
    }

    public void ChangeAttackSpeed(PerkInfo pPerkInfo, bool pOperation, int pByPercentage = 0)
    {
        if (pOperation)
        {
            mBaseStats.ChangeStat(pPerkInfo, StatType.Agility, pByPercentage);
        }
        else
        {
           mBaseStats.ChangeStatBack(pPerkInfo, StatType.Agility);
        }
    }

    /// <summary>
    /// Switching on stores the lifesteal percentage and subscribes to damage events; switching off
    /// resets it to 0 and unsubscribes.
    /// </summary>
    public void SwitchVampirism(bool pState, int pLifesteal)
    {
        if (pState)
        {
            mLifeSteal = pLifesteal;
            characterStatInteraction.OnDamageDealed += OnDamageDealed;
        }
        else
        {
            mLifeSteal = 0;
            characterStatInteraction.OnDamageDealed -= OnDamageDealed;
        }
    }

    void OnDamageDealed(CharacterStatInteraction pTargetStats, float pDamage, IWeaponInfo pUsableWeapon)
    {
        if (OnLifeSteal != null)
        {
            OnLifeSteal();
        }

        // Damage is capped at the target's Health as read here, then scaled by the lifesteal
        // percentage and truncated: 80 damage against 50 health at 20 percent heals 10.
        float tAmplifiedDamage = Mathf.Clamp(pDamage, 0f, pTargetStats.mLifeStats.Health)*(mLifeSteal/100f);
        CharacterHeal((int) tAmplifiedDamage);
    }

    public void DamageAmplifier(PerkInfo pPerkInfo, bool pOperation, int pByPercentage = 0)
    {
        if(pOperation)
        {
            mBaseStats.ChangeStat(pPerkInfo, StatType.Damage, pByPercentage);
        }
        else
        {
            mBaseStats.ChangeStatBack(pPerkInfo, StatType.Damage);
        }
    }


    public void SwitchInvulreability(bool pState)
    {
        mLifeStats.SetInvulnreability(pState);
    }

    public void ApplySkull(int pSkullAmount)
    {
        SkullAmount += pSkullAmount;
    }

    void OnDisable()
    {
        if (ResourceReused)
        {
            characterStatInteraction.OnDamageDealed -= OnDamageDealed;
        }
        // Removes the static event handlers so a disabled executor no longer reacts to deaths,
        // level changes or model changes.
        GameEvents.OnPlayerDeath -= GameEventsOnOnPlayerDeath;
        LevelEvents.OnLevelLost -= LevelEventsOnOnLevelLost;
        DraviDex.Spawners.PlayerSpawner.ModelChanging -= PlayerSpawnerOnModelChanging;
        LevelEvents.OnLevelPreStart -= LevelEventsOnOnLevelPreStart;
        LevelEvents.LevelStarting -= LevelEventsOnOnLevelPreStart;
    }
}

public class PerkDestroyOnLoad : MonoBehaviour
{
    private PerkInfo PerkInfo
    {
        get
        {
            if (mPerkInfo == null)
            {
                PerkHolder perkHolder = gameObject.GetComponent<PerkHolder>();
                if (perkHolder == null)
                {
                    return null;
                }
                mPerkInfo = perkHolder.perkInfo;
            }
            return mPerkInfo;
        }
    }

    private PerkInfo mPerkInfo;

    void OnEnable()
    {
        StartCoroutine(Decay());
    }

    IEnumerator Decay()
    {
        yield return new WaitForSeconds(5f);
        // Reached only if the object still exists after five seconds. PerkTaken destroys a
        // collected pickup earlier, which stops this coroutine, so only uncollected non-skull
        // perks count as missed.
        if(PerkInfo.PerkEffectType != PerkEffectType.Skull)
        {
            AwardInfoGatherer.Instance.PerkMissed();
        }
        DynamicObject.Destroy(gameObject, 0f);
    }
}

[Serializable]
public class PerkEntry
{
    public PerkInfo PerkInfo;
    public int TimeLeft;
    public CharacterPerkManager characterPerkManager;

    /// <summary>
    /// Dispatches the effect through the manager's mPerkable; an effect type outside the listed
    /// cases throws.
    /// </summary>
    public virtual void OperationsOnStart(CharacterPerkManager pCharacterPerkManager)
    {
        switch (PerkInfo.PerkEffectType)
        {
        case PerkEffectType.None:
                break;
            case PerkEffectType.CharacterHeal:
            characterPerkManager.mPerkable.CharacterPercentualHeal((int) PerkInfo.PerkEffectValue);
                break;
            case PerkEffectType.TowerHeal:
            characterPerkManager.mPerkable.TowerHeal((int) PerkInfo.PerkEffectValue);
                break;
            case PerkEffectType.MovementSpeed:
            characterPerkManager.mPerkable.ChangeMovementSpeed(PerkInfo, true, (int)PerkInfo.PerkEffectValue);
                break;
            case PerkEffectType.AttackSpeed:
            characterPerkManager.mPerkable.ChangeAttackSpeed(PerkInfo, true, (int)PerkInfo.PerkEffectValue);
                break;
            case PerkEffectType.Vampirism:
            characterPerkManager.mPerkable.SwitchVampirism(true, (int)PerkInfo.PerkEffectValue);
                break;
            case PerkEffectType.DamageModifier:
            characterPerkManager.mPerkable.DamageAmplifier(PerkInfo, true, (int)PerkInfo.PerkEffectValue);
                break;
            case PerkEffectType.SupportFire:
                break;
            case PerkEffectType.Invulnerability:
            characterPerkManager.mPerkable.SwitchInvulreability(true);
                break;
            case PerkEffectType.Skull:
                characterPerkManager.mPerkable.ApplySkull((int)PerkInfo.PerkEffectValue);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Undoes only the lasting effects, since heals have nothing to reverse; EntryTraverser calls
    /// this when an entry's time runs out.
    /// </summary>
    public virtual void OperationsOnEnd()
    {
        switch (PerkInfo.PerkEffectType)
        {
            case PerkEffectType.None:
                break;
            case PerkEffectType.CharacterHeal:
                break;
            case PerkEffectType.TowerHeal:
                break;
            case PerkEffectType.MovementSpeed:
                characterPerkManager.mPerkable.ChangeMovementSpeed(PerkInfo, false);
                break;
            case PerkEffectType.AttackSpeed:
                characterPerkManager.mPerkable.ChangeAttackSpeed(PerkInfo, false);
                break;
            case PerkEffectType.Vampirism:
                characterPerkManager.mPerkable.SwitchVampirism(false, (int)PerkInfo.PerkEffectValue);
                break;
            case PerkEffectType.SupportFire:
                break;
            case PerkEffectType.DamageModifier:
                characterPerkManager.mPerkable.DamageAmplifier(PerkInfo, false);
                break;
            case PerkEffectType.Invulnerability:
                characterPerkManager.mPerkable.SwitchInvulreability(false);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}

[RequireEditor(typeof(PerkHolder))]

public class PerkHolder : MonoBehaviour
{
	[ViewField]

    public PerkInfo perkInfo;
	
	public void PerkTaken()
    {
		DynamicObject.Destroy(gameObject, 0f);
    }
}

[Serializable]
public class PerkInfo
{
    public string PerkName;
    public PerkEffectType PerkEffectType;
    public float PerkEffectDuration;
    public float PerkEffectValue;
    /// <summary>
    /// A relative weight rather than a percentage: GetRandomPerkFromCollection divides it by the
    /// sum over the allowed perks.
    /// </summary>
    public int PerkAppearanceProbability;

    public PerkInfo(string pPerkName, PerkEffectType pPerkEffectType, float pPerkEffectDuration, float pPerkEffectValue, int pPerkAppearanceProbability)
    {
        PerkName = pPerkName;
        PerkEffectType = pPerkEffectType;
        PerkEffectDuration = pPerkEffectDuration;
        PerkEffectValue = pPerkEffectValue;
        PerkAppearanceProbability = pPerkAppearanceProbability;
    }
}

public class PerkInfoHolder : ScriptableObject
{
    private static PerkInfoHolder mInstance;
    public static PerkInfoHolder Instance
    {
        get
        {
            // Loads an asset named PerkInfoHolder from Resources on first use; if none is found,
            // it returns null and tries again on the next access.
            if (mInstance == null)
            {
                PerkInfoHolder nInfoHolder = (PerkInfoHolder) Resources.Load(typeof (PerkInfoHolder).Name);
                
                if (nInfoHolder == null)
                {
                    
                    return null;
                }

                mInstance = nInfoHolder;
            }

            return mInstance;
        }
    }

    [SerializeField]
    public List<PerkInfo> perkInfos = new List<PerkInfo>();

}

public class PerkOperations : IPerkOperations
{
    public int PerkPreLoadLength = 50;

    public Stack<string> PerkStack = new Stack<string>();
    
    public string PerkName(CharacterStatInteraction pCharacterStatInteraction)
    {
        // A preloaded name is preferred; the weighted draw is only a fallback once the stack is
        // empty.
        if (Probability(pCharacterStatInteraction.characterInfo.PerkDropProbability))
        {
            if (PerkStack.Count == 0)
            {
                PerkInfo tPerkInfo = GetRandomPerkFromCollection();
                if (tPerkInfo != null)
                {
                    return tPerkInfo.PerkName;
                }
            }
            else
            {
                return PerkStack.Pop();
            }
        }
        return null;
    }

    public void Start()
    {
        LevelEvents.OnLevelPreStart += LevelEventsOnOnLevelPreStart;
    }

    void LevelEventsOnOnLevelPreStart(object sender, EventArgs eventArgs)
    {
        // Each level pre-start builds a fresh stack of weighted draws; with no allowed perks the
        // stack stays empty.
        PerkStack = new Stack<string>();

        if (AllowedPerks.Count == 0)
        {
            return;
        }
        
        for (int i = 0; i < PerkPreLoadLength; i++)
        {
            PerkInfo tPerkInfo = GetRandomPerkFromCollection();
            PerkStack.Push(tPerkInfo.PerkName);
        }
    }

    private IList<PerkInfo> AllowedPerks
    {
        get
        {
            // Keeps the asset's order and includes only perks whose effect type the current level
            // allows; the list is rebuilt on every read.
            return PerkInfoHolder.Instance.perkInfos.Where(item => LevelOperations.CurrentLevelInfo.Value.AllowedPerkEffects.Contains(item.PerkEffectType)).ToList();
        }
    }

    private PerkInfo GetRandomPerkFromCollection()
    {
        IList<PerkInfo> tAllowedPerkInfos = AllowedPerks;

        int tTotalProbability = tAllowedPerkInfos.Sum(item => item.PerkAppearanceProbability);
        float tRandom = UnityEngine.Random.value;
        double tThreshold = 0;
        for (int i = 0; i < tAllowedPerkInfos.Count; i++)
        {
            // Walks the cumulative weights: weights 1 and 3 give thresholds 0.25 and 1.0, so a
            // roll of 0.5 picks the second. An empty list returns null.
            tThreshold += (double) tAllowedPerkInfos[i].PerkAppearanceProbability / tTotalProbability;
            if (tThreshold >= tRandom)
            {
                return PerkInfoHolder.Instance.perkInfos.FirstOrDefault(item => item == tAllowedPerkInfos[i]);
            }
        }
        return null;
    }

    private bool Probability(int pChance)
    {
        // Int Range excludes its upper bound, so rolls run from 1 to 99 and pass at or below
        // pChance. A chance of 30 passes 30 times in 99; 99 or more always passes, and 0 never
        // does.
        int tRandom = UnityEngine.Random.Range(1, 100);
        if (tRandom > pChance)
        {
            return false;
        }
        return true;
    }
}

public class PerkOperationsModule : UNinjaModule
{
    public override void Load()
    {
        // Singleton scope runs Create once, so a single PerkOperations subscribes to level
        // pre-start.
        Bind<IPerkOperations>().ToMethod(Create).InSingletonScope();
    }

    IPerkOperations Create(Ninject.Activation.IContext pContext)
    {
        PerkOperations nPerkOperations = new PerkOperations();
        // Start must run before the first level pre-start, or the stack is never preloaded.
        nPerkOperations.Start();
        return nPerkOperations;
    }
}
