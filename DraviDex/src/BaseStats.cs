/*
 * Holds a creature's six combat stats as modifiable values, along with its current health, death
 * and invulnerability state. SecondRun rebuilds the stats from hidden serialized base values, adds
 * upgrade and skin bonuses for player models, then sets starting health. Health writes keep the
 * HUD in step with player health, boss health, or the summed health of all towers. Players fetch
 * their repositories in FirstRun, which must come before SecondRun, and they carry their health
 * across model swaps through PlayerValueStorage.Hp.
 */
using System;
using System.Linq;
using DraviDex;
using DraviDex.Data;
using BRARIMEX.Reactive.Extensions;
using Ninject;
using UnityEngine;
using UNinja;

[RequireEditor(typeof(BaseStats))]
public class BaseStats : BaseComponent, IBaseStats, ILifeStats
{
    [SerializeField]
    private NumericallyModifiableFloat mVitality;

    [SerializeField]
    private PercentuallyModifiableFloat mSpeed;

    [SerializeField]
    private PercentuallyModifiableFloat mAgility;
    
    [SerializeField]
    private NumericallyModifiableFloat mCritical;
    
    [SerializeField]
    private NumericallyModifiableFloat mProtection;

    [SerializeField]
    private PercentuallyModifiableFloat mDamage;

    private IPlayerStatRepository mPlayerRepo;
    private IStatRepository mStatRepository;
    private float mHealth;

    /// <summary>
    /// Each stat getter yields 0 while its backing object is null.
    /// </summary>
    [ViewField]
    public float Vitality
    {
        get { return mVitality == null ? 0 : mVitality.Value; }
    }

    [ViewField]
    public float Speed
    {
        get { return mSpeed == null ? 0 : mSpeed.Value; }
    }

    [ViewField]
    public float Agility
    {
        get { return mAgility == null ? 0 : mAgility.Value; }
    }

    [ViewField]
    public float Critical
    {
        get { return mCritical == null ? 0 : mCritical.Value;  }
    }

    [ViewField]
    public float Protection
    {
        get { return mProtection == null ? 0 : mProtection.Value; }
    }

    [ViewField]
    public float Damage
    {
        get { return mDamage == null ? 0 : mDamage.Value;  }
    }

    /// <summary>
    /// pChanger identifies the source of a change, so ChangeStatBack can later target that change
    /// by passing the same object.
    /// </summary>
    public void ChangeStat(object pChanger, StatType pStatType, float pValue)
    {
        LocalStat(pStatType).ChangeValue(pChanger, pValue);
    }

    public void ChangeStatBack(object pChanger, StatType pStatType)
    {
        LocalStat(pStatType).ChangeValueBack(pChanger);
    }

	[ViewField]
    public float Health
	{
	    get { return mHealth; }
	    // HudData stays null until SetHealth fetches it, so health writes before then touch only
	    // mHealth.
	    set {
            if (HudData != null)
            {
	            if (characterStatInteraction.characterInfo.CreatureRole == CreatureRole.Player)
	            {
	                HudData.PlayerHealth = (int) value;
	            }

                if (characterStatInteraction.characterInfo.CreatureRole == CreatureRole.Boss)
                {
                    HudData.TowerHealth = (int)value;
                }
            }

            mHealth = value;

            // This runs after mHealth is stored, so a sum that reaches this tower reads its new
            // health.
            if (HudData != null && characterStatInteraction.characterInfo.CreatureRole == CreatureRole.Tower)
            {
                HudData.TowerHealth = (int)CreatureRegistry.FindByRole(CreatureRole.Tower).Sum(item => item.Stats.mLifeStats.Health);
            }
	    }
	}

    /// <summary>
    /// Caps the heal at the missing health and reports the amount applied. Example: Vitality 100,
    /// health 90 and pHp 25 give heal 10, an out value of 10 and health 100.
    /// </summary>
    public void ReceiveHeal(float pHp, out float pHeathValue)
    {
        var heal = pHp;
        if (heal + mHealth > Vitality)
        {
            heal = Vitality - mHealth;
        }

        pHeathValue = heal;

        Health += heal;
        if (Health > Vitality) Health = Vitality;
    }

    /// <summary>
    /// Heals pPercents of Vitality, so Vitality 200 at 25 percent gives 50. The amount is then
    /// capped at the missing health, as in ReceiveHeal.
    /// </summary>
    public void ReceivePercentualHeal(int pPercents, out float pHeathValue)
    {
        var heal = Vitality*pPercents/100;
        if (heal + mHealth > Vitality)
        {
            heal = Vitality - mHealth;
        }

        pHeathValue = heal;

        Health += heal;
        if (Health > Vitality) Health = Vitality;
    }

    /// <summary>
    /// Returns false only when pInvulDependant is set and invulnerability is on. Otherwise health
    /// drops by pHp, and at or below 0 it is pinned to 0 and the creature is marked dead. Example:
    /// health 30 and pHp 50 give health 0 and IsDead true.
    /// </summary>
    public bool ReceiveDamage(float pHp, bool pInvulDependant)
    {
        if (pInvulDependant)
        {
            if (mInvulnreability)
            {
                return false;
            }
            Health -= pHp;
        }
        else
        {
            Health -= pHp;
        }

        if (Health <= 0)
        {
            Health = 0;
            mIsDead = true;
        }

        return true;
    }

    public bool Invulnreability
    {
        get { return mInvulnreability; }
    }

    private bool mInvulnreability;

    public void SetInvulnreability(bool pState)
    {
        mInvulnreability = pState;
    }

    [ViewField]
    public float Score { get; set; }

    /// <summary>
    /// Goes through the Health setter so the HUD shows the refilled value.
    /// </summary>
    public void Resurrect()
    {
        Health = Vitality;
        mIsDead = false;
        
    }

    [ViewField]
    public bool IsDead
    {
        get { return mIsDead; }
    }

    private bool mIsDead;

    DraviDex.Data.HudData HudData;

    /// <summary>
    /// Only the Player creature role fetches the repositories; for other roles they stay null.
    /// </summary>
    public override void FirstRun()
    {
        base.FirstRun();

        if (characterStatInteraction.characterInfo.CreatureRole != CreatureRole.Player)
        {
            return;
        }

        mStatRepository = UKernel.Locator.Get<IStatRepository>();
        if (mStatRepository == null)
        {
            Debug.LogError("Stat repository not found");
        }

        mPlayerRepo = UKernel.Locator.Get<IPlayerStatRepository>();
        if (mPlayerRepo == null)
        {
            Debug.LogError("Player stat repository not found");
        }
    }

    /// <summary>
    /// SetBaseStats runs first because the bonus steps modify the objects it creates, and SetHealth
    /// reads Vitality only after all bonuses are in.
    /// </summary>
    public override void SecondRun()
    {
        base.SecondRun();
        
        SetBaseStats();

        // The bonus steps use mPlayerRepo and mStatRepository, which FirstRun fetched only for the
        // Player creature role.
        if (characterStatInteraction.characterInfo.ModelType == ModelType.Player)
        {
            SetStatBonuses();
            SetArmorRelatedStatBonuses();
        }

        SetHealth();
    }

    /// <summary>
    /// New objects replace the previous stats, so any earlier bonuses are dropped and the parsed
    /// base values start over.
    /// </summary>
    private void SetBaseStats()
    {
        mIsDead = false;
        mVitality = new NumericallyModifiableFloat(mParsedVitality);
        mSpeed = new PercentuallyModifiableFloat(mParsedSpeed);
        mAgility = new PercentuallyModifiableFloat(mParsedAgility);
        mCritical = new NumericallyModifiableFloat(mParsedCritical);
        mDamage = new PercentuallyModifiableFloat(mParsedDamage);
        mProtection = new NumericallyModifiableFloat(mParsedProtection);
    }

    private void SetHealth()
    {
        if (characterStatInteraction.characterInfo.ModelType == ModelType.Player)
        {
            // A health value stored at the last model swap carries over, clamped to 0..Vitality;
            // for example, 150 stored with Vitality 120 gives 120.
            if (PlayerValueStorage.Hp != null)
            {
                mHealth = Mathf.Clamp(PlayerValueStorage.Hp.Value, 0, Vitality);
            }
            else
            {
                mHealth = Vitality;
            }

            // Clearing the stored value means the next spawn starts at full health unless another
            // model swap stores one.
            PlayerValueStorage.Hp = null;

            HudData = UKernel.Locator.Get<HudData>();
            HudData.PlayerHealth = (int)mHealth;
            HudData.PlayerMaxHealth = (int) Vitality;

            DraviDex.Spawners.PlayerSpawner.ModelChanging += OnPlayerSpawnerOnModelChanging;
        }
        else
        {
            mHealth = Vitality;
        }

        if (characterStatInteraction.characterInfo.CreatureRole == CreatureRole.Tower)
        {
            HudData = UKernel.Locator.Get<HudData>();
            HudData.TowerHealth = (int)CreatureRegistry.FindByRole(CreatureRole.Tower).Sum(item => item.Stats.mLifeStats.Health);
            // The maximum is the total of the towers' starting health.
            HudData.TowerMaxHealth += (int) mHealth;
        }

        if (characterStatInteraction.characterInfo.CreatureRole == CreatureRole.Boss)
        {
            HudData = UKernel.Locator.Get<HudData>();
            HudData.TowerHealth = (int)mHealth;
            HudData.TowerMaxHealth = (int) mHealth;
        }
    }

    /// <summary>
    /// Each player stat's name and level select one stat entry, whose value is added to the
    /// matching local stat. A later Level change then calls OnChanged for that stat.
    /// </summary>
    private void SetStatBonuses()
    {
        foreach (var playerStat in mPlayerRepo)
        {
            var stat = GetStat(playerStat);
            if (stat == null)
            {
                Debug.LogError("Stat not found in player repository: " + playerStat.Name + " " + playerStat.Level);
                continue;
            }

            var localStat = LocalStat(stat.StatType);
            if (localStat == null)
            {
                Debug.LogError("Did not find a local stat for " + stat.StatType);
                continue;
            }
            // Upgrade bonuses go under the mStatRepository key that OnChanged removes, apart from
            // the skin bonuses under mPlayerRepo.
            localStat.ChangeValue(mStatRepository,  stat.Value);

            playerStat.OnPropertyChanged(x => x.Level, OnChanged);
        }
    }

    /// <summary>
    /// Applies every skin stat row whose SkinName matches the equipped skin. Rows whose stat name
    /// does not parse are logged by LocalStat and skipped.
    /// </summary>
    private void SetArmorRelatedStatBonuses()
    {
        var repo = UKernel.Locator.Get<ISkinStatRepository>();
        var playerEquipmen = UKernel.Locator.Get<DraviDex.Player.IPlayerStuff>();

        var skinStat = repo.Where(item => item.SkinName == playerEquipmen.Equipment.Skin.Name);
        foreach (var skinStatData in skinStat)
        {
            var statName = skinStatData.StatName;
            var stat = LocalStat(statName);
            if (stat == null)
            {
                continue;
            }
            stat.ChangeValue(mPlayerRepo, skinStatData.Value);
        }
    }

    /// <summary>
    /// None yields null, and any value outside the listed cases throws ArgumentOutOfRangeException.
    /// </summary>
    private ModifiableFloat LocalStat(StatType pStatType)
    {
        switch (pStatType)
        {
            case StatType.None:
                break;
            case StatType.Vitality:
                return mVitality;
            case StatType.Agility:
                return mAgility;
            case StatType.Speed:
                return mSpeed;
            case StatType.Critical:
                return mCritical;
            case StatType.Protection:
                return mProtection;
            case StatType.Damage:
                return mDamage;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return null;
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws on unknown names. So "Speed" gives mSpeed, while
    /// "speed" or "None" is logged and gives null.
    /// </summary>
    private ModifiableFloat LocalStat(string pStatName)
    {
        var stat = StatType.None;
        try
        {
            stat = (StatType) Enum.Parse(typeof (StatType), pStatName);
        }
        catch (Exception)
        {
            Debug.LogError("Stat from statrepository cannnot be Enum parsed into StatType. Stat name = " + pStatName);
            return null;
        }
        if (stat == StatType.None)
        {
            Debug.LogError("Stat that should be applied is " + StatType.None);
            return null;
        }

        return LocalStat(stat);
    }

    /// <summary>
    /// Returns the first entry matching both name and level, or null when none does.
    /// </summary>
    private IStatData GetStat(IPlayerStatData playerStatData)
    {
        return mStatRepository.FirstOrDefault(item => item.Name == playerStatData.Name && item.Level == playerStatData.Level);
    }

    /// <summary>
    /// If the new level has no stat entry, the earlier bonus is left in place.
    /// </summary>
    private void OnChanged(IPlayerStatData playerStatData)
    {
        var stat = GetStat(playerStatData);
        if (stat == null)
        {
            return;
        }

        // Withdraws the change stored under the mStatRepository key, then applies the new level's
        // value under the same key.
        ChangeStatBack(mStatRepository, stat.StatType);
        ChangeStat(mStatRepository, stat.StatType, stat.Value);

        HudData.PlayerMaxHealth = (int) Vitality;
    }

    /// <summary>
    /// Saves current health just before the player model is replaced, so SetHealth on the new model
    /// can pick it up.
    /// </summary>
    private void OnPlayerSpawnerOnModelChanging(object sender, EventArgs args)
    {
        PlayerValueStorage.Hp = new SimpleWrapper<float>(mHealth);
    }

    private void OnDisable()
    {
        if (characterStatInteraction.characterInfo.ModelType == ModelType.Player)
        {
            DraviDex.Spawners.PlayerSpawner.ModelChanging -= OnPlayerSpawnerOnModelChanging;
        }
    }

    /// <summary>
    /// These hidden serialized base values are wrapped by SetBaseStats on every SecondRun.
    /// </summary>
    [HideInInspector, SerializeField]
    private float mParsedVitality;
    [HideInInspector, SerializeField]
    private float mParsedSpeed;
    [SerializeField, HideInInspector]
    private float mParsedAgility;
    [HideInInspector, SerializeField]
    private float mParsedCritical;
    [HideInInspector, SerializeField]
    private float mParsedProtection;
    [HideInInspector, SerializeField]
    private float mParsedDamage;
};
