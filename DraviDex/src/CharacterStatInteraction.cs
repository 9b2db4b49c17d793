/*
 * Routes a creature's damage, healing, death and resurrection through its life stats, and
 * announces each outcome through instance and static events. SecondRun raises the player respawn
 * and Respawn events, wires tower health to the UI, subscribes the death handler and adds the
 * creature to CreatureRegistry. Death handling removes it again except for bosses and players, and
 * OnDisable removes it as well. Player deaths differ: a killing hit raises OnPlayerDefeat and
 * leaves OnDeath and OnPlayerDeath to FailResurrection, unless the level itself did the killing.
 */
using System;
using DraviDex;
using DraviDex.UI;
using UnityEngine;
using UNinja;

[RequireEditor(typeof(CharacterStatInteraction))]
public class CharacterStatInteraction : BaseComponent
{
    public delegate void DamageDealer(CharacterStatInteraction pTargetStats, float pDamage, IWeaponInfo pWeaponInfo);

    public delegate void DamageReceiver(CharacterStatInteraction oSourceStats, float pDamage, IWeaponInfo pWeaponInfo, bool pCriticalHit);

    public delegate void DamageReceiverFromScene(SceneDamagerType pSceneDamagerType, float pDamage);

    public delegate void Death(CharacterStatInteraction pCharacterStatInteraction, DeathCause pDeathCause);

    public delegate void HealReceiver(float pHealthValue);

    public delegate void KillCommitted(CharacterStatInteraction pCharacterStatInteraction);

    public static event PlayerRespawn OnPlayerRespawn;

    public static event PlayerDeath OnPlayerDeath;

    public static event PlayerDeath OnPlayerDefeat;

    public static event EventHandler OnPlayerResurrect;

    public event DamageDealer OnDamageDealed;

    public event DamageReceiver OnDamageReceived;
    public event DamageReceiverFromScene OnDamageReceivedFromScene;

    public event HealReceiver OnHealed;

    public event Death OnDeath; 
    public event KillCommitted OnKillCommitted;

    public event EventHandler Respawn;
    public event EventHandler Resurrecting;

    [SerializeField, ViewField]
    public DraviDex.CharacterInfo characterInfo;

    public override void SecondRun()
    {
        base.SecondRun();

        if (characterInfo.ModelType == ModelType.Player)
        {
            this.PlayerRespawn();
        }

        if (characterInfo.ModelType == ModelType.Tower)
        {
            // The lambda reads health each time it runs rather than copying it now.
            UIContext.TowerHpProperty = new RemoteProperty<float>(() => mLifeStats.Health);
        }

        if(Respawn != null) Respawn(null, null);

        // The handler is attached here, after Respawn fires, and detached in OnDisable.
        OnDeath += OnOnDeath;
        CreatureRegistry.AddCreature(this);
    }

    /// <summary>
    /// Perks and skulls drop only for mobs and crates dying from any cause but KilledByLevel.
    /// Bosses and players stay in the registry after death.
    /// </summary>
    private void OnOnDeath(CharacterStatInteraction pCharacterStatInteraction, DeathCause pCause)
    {
        if (pCause != DeathCause.KilledByLevel)
        {
            if (characterInfo.CreatureRole == CreatureRole.Mob
                || characterInfo.CreatureRole == CreatureRole.Crate)
            {
                StaticResourceManager.ResourceManager.SpawnPerk(pCharacterStatInteraction);
                StaticResourceManager.ResourceManager.SpawnSkull(pCharacterStatInteraction);
            }
        }

        if (characterInfo.CreatureRole != CreatureRole.Boss && characterInfo.CreatureRole != CreatureRole.Player)
        {
            CreatureRegistry.RemoveCreature(this);
        }
    }

    private void OnDisable()
    {
        OnDeath -= OnOnDeath;
        CreatureRegistry.RemoveCreature(this);
    }

    public void CommitKill(CharacterStatInteraction pCharacterStatInteraction)
    {
        if (OnKillCommitted != null)
        {
            OnKillCommitted(pCharacterStatInteraction);
        }
    }

    /// <summary>
    /// Dead targets ignore hits, and a hit blocked by invulnerability raises nothing. Listeners get
    /// the requested pDamage, not the clamped health loss.
    /// </summary>
    public void ReceiveDamage(float pDamage, CharacterStatInteraction pSource, IWeaponInfo pWeaponInfo, bool pCriticalHit)
    {
        if (mLifeStats.IsDead)
        {
            return;
        }

        var damageTaken = mLifeStats.ReceiveDamage(pDamage, true);
        if (damageTaken == false)
        {
            return;
        }
        
        if (OnDamageReceived != null)
        {
            OnDamageReceived(pSource, pDamage, pWeaponInfo, pCriticalHit);   
        }

        if (characterInfo.CreatureRole == CreatureRole.Player)
        {
            AwardInfoGatherer.Instance.PlayerLostHp();
        }

        if (characterInfo.CreatureRole == CreatureRole.Tower)
        {
            AwardInfoGatherer.Instance.TowerLostHp();
        }

        // pSource is dereferenced here, so a killing hit needs a non-null source. For a player
        // only OnPlayerDefeat is raised here; the player's OnDeath comes later from
        // FailResurrection.
        if (mLifeStats.IsDead)
        {
            pSource.CommitKill(this);

            if (characterInfo.CreatureRole != CreatureRole.Player && OnDeath != null)
            {
                OnDeath(this, DeathCause.KilledByCreature);
            }

            if (characterInfo.CreatureRole == CreatureRole.Player && OnPlayerDefeat != null)
            {
                OnPlayerDefeat(this);
            }
        }
    }

    /// <summary>
    /// OnHealed fires only when more than 0.1 health was restored, so healing at full health raises
    /// nothing.
    /// </summary>
    public void ReceiveHeal(float pHealth)
    {
        if (mLifeStats.IsDead)
        {
            return;
        }

        float heath;
        mLifeStats.ReceiveHeal(pHealth, out heath);

        if (heath > 0.1f && OnHealed != null)
        {
            OnHealed(heath);
        }
    }

    /// <summary>
    /// Unlike ReceiveHeal, this raises OnHealed even when nothing was restored.
    /// </summary>
    public void ReceivePercentualHeal(int pPercents)
    {
        if (mLifeStats.IsDead)
        {
            return;
        }

        float heath;
        mLifeStats.ReceivePercentualHeal(pPercents, out heath);

        if (OnHealed != null)
        {
            OnHealed(heath);
        }
    }

    public void DamageDealed(CharacterStatInteraction pTargetStats, float pDamage, IWeaponInfo pWeaponInfo)
    {
        if (OnDamageDealed != null)
        {
            OnDamageDealed(pTargetStats, pDamage, pWeaponInfo);
        }
    }

    public void ReceiveDamageFromScene(SceneDamagerType pSceneDamagerType, float pDamage)
    {
        if (mLifeStats.IsDead)
        {
            return;
        }

        bool damageTaken = false;

        // Fire and Spikes respect invulnerability, InstaDeath ignores it, and any other type deals
        // no damage.
        switch (pSceneDamagerType)
        {
            case SceneDamagerType.Fire:
            case SceneDamagerType.Spikes:
                damageTaken = mLifeStats.ReceiveDamage(pDamage, true);
                break;
            case SceneDamagerType.InstaDeath:
                damageTaken = mLifeStats.ReceiveDamage(pDamage, false);
                break;
        }

        if (damageTaken)
        {
            if (characterInfo.CreatureRole == CreatureRole.Player)
            {
                AwardInfoGatherer.Instance.PlayerLostHp();
            }

            if (OnDamageReceivedFromScene != null)
            {
                OnDamageReceivedFromScene(pSceneDamagerType, pDamage);
            }
        }

        // Death from the scene raises OnDeath with KilledByLevel for every role, player included,
        // so no perk drops. OnPlayerDeath is skipped while LevelEventsBlocked is set.
        if (mLifeStats.IsDead)
        {
            if (OnDeath != null)
            {
                OnDeath(this, DeathCause.KilledByLevel);
            }

            if (characterInfo.CreatureRole == CreatureRole.Player && OnPlayerDeath != null && !LevelEvents.LevelEventsBlocked)
            {
                OnPlayerDeath(this);
            }
        }
    }

    /// <summary>
    /// Only players resurrect. Health is refilled and death cleared before the static event and
    /// then the instance event fire.
    /// </summary>
    public void Resurrect()
    {
        if (characterInfo.CreatureRole != CreatureRole.Player)
        {
            return;
        }

        mLifeStats.Resurrect();

        if(OnPlayerResurrect != null) OnPlayerResurrect(null, null);
        if (Resurrecting != null) Resurrecting(null, null);
    }

    /// <summary>
    /// Ends a player's death after a defeat: OnDeath with DeathCause.None, then OnPlayerDeath,
    /// which here has no LevelEventsBlocked check.
    /// </summary>
    public void FailResurrection()
    {
        if (characterInfo.CreatureRole != CreatureRole.Player)
        {
            return;
        }

        if (OnDeath != null)
        {
            OnDeath(this, DeathCause.None);
        }

        if (OnPlayerDeath != null)
        {
            OnPlayerDeath(this);
        }
    }

    /// <summary>
    /// Fires only inside a loaded level that is not the main menu, and only for player models.
    /// </summary>
    public void PlayerRespawn()
    {
        if (LevelOperations.CurrentLevelInfo != null
            && LevelOperations.CurrentLevelInfo.Value.LevelMissionType != LevelMissionType.MainMenu
            && characterInfo.ModelType == ModelType.Player)
        {
            if (OnPlayerRespawn != null)
            {
                OnPlayerRespawn(this);
            }
        }
    }
}
