/*
 * Plays and stops a character's sounds on its own AudioSource in response to gameplay events.
 * FirstRun caches the audio source, the optional perk manager and the audio settings from the
 * locator, and it must run before SecondRun, which uses those settings. SecondRun subscribes to
 * death, animation, perk and scene-damage events. For the player only, it also subscribes to
 * attack input, weapon changes, level end and player death. OnDisable disposes the two property
 * watchers and unsubscribes the death, animation, perk and player-only handlers. Looping weapon
 * sounds follow attack input, one-shot sounds come from animation events, perks and death, and
 * volume tracks the effect volume setting.
 */
using System;
using DraviDex;
using Ninject;
using BRARIMEX.Reactive.Extensions;
using UnityEngine;
using UKernel = UNinja.UKernel;


[RequireComponent(typeof(AudioSource))]
public class CharacterSoundManager : BaseComponent
{
    private AudioSource mAudio;

    private CharacterPerkManager mCharacterPerkManager;

    public string characterDeathSound;

    /// <summary>
    /// Looks up the AudioSource lazily and caches it; RequireComponent makes Unity add one to the
    /// object.
    /// </summary>
    public AudioSource audio
    {
        get
        {
            if (this.mAudio == null)
            {
                this.mAudio = this.gameObject.GetComponent<AudioSource>();
            }
            return this.mAudio;
        }
    }

    private IDisposable mAudioSettingsDisposable;

    private IDisposable mAttackDisposable;

    private IAudioSettings mAudioSettings;

    public override void FirstRun()
    {
        base.FirstRun();
        // Starts non-looping; only OnAttackChanged turns looping on, and only for loop-mode
        // weapons.
        this.audio.loop = false;
        this.mCharacterPerkManager = this.gameObject.GetComponent<CharacterPerkManager>();
        mAudioSettings = UKernel.Locator.Get<IAudioSettings>();
    }

    public override void SecondRun()
    {
        base.SecondRun();
        this.characterStatInteraction.OnDeath += this.CharacterStatInteractionOnOnDeath;
        this.animationEventManager.OnAnimation += this.AnimationEventManagerOnOnAnimation;

        if (this.mCharacterPerkManager != null)
        {
            // OnPerkUsed is static and the handler ignores the GameObject argument, so this
            // manager plays the sound for every perk used.
            CharacterPerkManager.OnPerkUsed += this.CharacterPerkManagerOnOnPerkUsed;
        }
        this.characterStatInteraction.OnDamageReceivedFromScene += CharacterStatInteractionOnOnDamageReceivedFromScene;

        // Only the player character reacts to input, weapon swaps, level end and player death;
        // other characters get just the shared handlers.
        if (this.characterStatInteraction.characterInfo.CreatureRole == CreatureRole.Player)
        {
            this.mAttackDisposable = mPlayerInput.OnPropertyChanged(x => x.Attacking, OnAttackChanged);

            this.characterWeaponHolder.WeaponChanging += this.CharacterWeaponHolderOnWeaponChanging;
            LevelEvents.OnLevelPreLost += LevelEventsOnOnLevelPreLost;
            // Won and aborted levels reuse the pre-lost handler, so every kind of level end stops
            // the current sound.
            LevelEvents.OnLevelPreWon += LevelEventsOnOnLevelPreLost;
            LevelEvents.OnLevelAborted += LevelEventsOnOnLevelPreLost;

            GameEvents.OnPlayerDeath += GameEventsOnOnPlayerDeath;
            // Both player death events share one handler that stops playback.
            GameEvents.PlayerPreDeath += GameEventsOnOnPlayerDeath;
        }
        this.mAudioSettingsDisposable = mAudioSettings.OnPropertyChanged(x => x.EffectVolume, OnChanged);
        // Applies the current effect volume right away rather than waiting for a change
        // notification.
        this.OnChanged(mAudioSettings);
    }

    void OnChanged(IAudioSettings pAudioSettings)
    {
        this.audio.volume = pAudioSettings.EffectVolume;
    }


    void GameEventsOnOnPlayerDeath(CharacterStatInteraction pCharacterStatInteraction)
    {
        this.audio.Stop();
    }

    void LevelEventsOnOnLevelPreLost(object sender, EventArgs eventArgs)
    {
        this.audio.Stop();
    }

    void CharacterWeaponHolderOnWeaponChanging(string pWeaponName)
    {
        this.audio.Stop();
    }

    /// <summary>
    /// For loop-mode weapons, pressing attack loops the attack clip and releasing it stops
    /// playback; once-mode weapons are played from animation events instead.
    /// </summary>
    void OnAttackChanged(IPlayerInput playerInput)
    {
        //Block for player attack
        if (playerInput == null) return;
        if (playerInput.Attacking && this.characterWeaponHolder.UsableWeapon.WeaponInfo.WeaponSoundMode == WeaponSoundMode.Loop)
        {
            this.audio.loop = true;
            //Play Attack sound
            this.audio.clip = StaticResourceManager.ResourceManager.AttackSound(this);
            this.audio.Play();
        }
        if (!playerInput.Attacking && this.characterWeaponHolder.UsableWeapon.WeaponInfo.WeaponSoundMode == WeaponSoundMode.Loop)
        {
            this.audio.loop = false;
            this.audio.Stop();
        }

    }

    private void CharacterStatInteractionOnOnDamageReceivedFromScene(SceneDamagerType pSceneDamagerType, float pDamage)
    {

    }

    /// <summary>
    /// Plays the clip over whatever is already playing without replacing audio.clip; a null clip is
    /// ignored.
    /// </summary>
    private void PlayAudio(AudioClip pAudioClip)
    {
        if (pAudioClip != null)
        {
            audio.PlayOneShot(pAudioClip);
        }
    }

    private void CharacterPerkManagerOnOnPerkUsed(PerkInfo perkInfo, GameObject pGameObject)
    {
        PlayAudio(StaticResourceManager.ResourceManager.PerkSound(perkInfo.PerkEffectType));
    }


    private void AnimationEventManagerOnOnAnimation(string pAnimationName)
    {
        // Matches any animation name that contains "attack" in any case, e.g. "HeavyAttack_01"
        // lowercases to "heavyattack_01" and matches, but only once-mode weapons play here.
        if (pAnimationName.ToLower().Contains("attack") && this.characterWeaponHolder.UsableWeapon.WeaponInfo.WeaponSoundMode == WeaponSoundMode.Once)
        {
            this.PlayAudio(StaticResourceManager.ResourceManager.AttackSound(this));
        }
    }

    private void CharacterStatInteractionOnOnDeath(CharacterStatInteraction pCharacterStatInteraction, DeathCause pCause)
    {
		// Skips the death sound when the object is already inactive.
		if (base.gameObject.activeSelf)
		{
        	this.PlayAudio(StaticResourceManager.ResourceManager.DeathSound(this));
		}
    }

    void CharacterStatInteractionOnOnDamageReceived(CharacterStatInteraction oSourceStats, float pDamage, IWeaponInfo pWeaponInfo, bool pCriticalHit)
    {

    }

    void CharacterStatInteractionOnOnDamageDealed(CharacterStatInteraction pTargetStats, float pDamage, IWeaponInfo pWeaponInfo)
    {

    }

    private void OnDisable()
    {
        // The watchers exist only if SecondRun ran, and the attack watcher only for the player,
        // hence the null checks.
        if (mAttackDisposable != null) mAttackDisposable.Dispose();
        if (mAudioSettingsDisposable != null) mAudioSettingsDisposable.Dispose();

        this.characterStatInteraction.OnDeath -= this.CharacterStatInteractionOnOnDeath;
        this.animationEventManager.OnAnimation -= this.AnimationEventManagerOnOnAnimation;

        if (this.mCharacterPerkManager != null)
        {
            CharacterPerkManager.OnPerkUsed -= this.CharacterPerkManagerOnOnPerkUsed;
        }

        // Mirrors the role check in SecondRun so that the same player-only handlers are removed.
        if (this.characterStatInteraction.characterInfo.CreatureRole == CreatureRole.Player)
        {
            this.characterWeaponHolder.WeaponChanging -= this.CharacterWeaponHolderOnWeaponChanging;
            LevelEvents.OnLevelPreLost -= LevelEventsOnOnLevelPreLost;
            LevelEvents.OnLevelPreWon -= LevelEventsOnOnLevelPreLost;
            LevelEvents.OnLevelAborted -= LevelEventsOnOnLevelPreLost;
            GameEvents.OnPlayerDeath -= GameEventsOnOnPlayerDeath;
            GameEvents.PlayerPreDeath -= GameEventsOnOnPlayerDeath;
        }

    }
}
