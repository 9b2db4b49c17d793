/*
 * An audio channel that MainAudioSource plays music or effects through, with the kind chosen by
 * globalSoundType. Awake subscribes to the MusicVolume and EffectVolume settings, applies them and
 * registers the component with MainAudioSource. PlayAudio stops any current clip, looks up the
 * named clip in the resource manager as music or as a short sound, and plays it at the cached
 * volume. Without an assigned audioSource, Awake logs a message and neither subscribes nor
 * registers.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DraviDex;
using Ninject;
using BRARIMEX.Reactive.Extensions;
using UnityEngine;
using UNinja;

public class SpecialAudioSource : MonoBehaviour
{
    public GlobalSoundType globalSoundType;
    public AudioSource audioSource;
    /// <summary>
    /// Cached copies of the last settings, applied to audioSource again on each PlayAudio.
    /// </summary>
    public float MusicVolume { get; set; }
    public float EffectVolume { get; set; }

    private CompositeDisposable mSoundManager = new CompositeDisposable();

    public void Awake()
    {
        if (audioSource == null)
        {
            Debug.Log("No audiosource for " + globalSoundType);
            return;
        }
        var mAudioSettings = UKernel.Locator.Get<IAudioSettings>();
        // Earlier subscriptions are disposed before new ones replace them, so a repeated Awake
        // does not leave the old ones live.
        mSoundManager.Dispose();
        mSoundManager = new CompositeDisposable()
        {
            mAudioSettings.OnPropertyChanged(x => x.MusicVolume, OnChanged),
            mAudioSettings.OnPropertyChanged(x => x.EffectVolume, OnChanged)
        };
        OnChanged(mAudioSettings);

        MainAudioSource.AddAudioSource(this);
    }

    public void Start()
    {
        if (audioSource == null)
        {
            return;
        }
        var mAudioSettings = UKernel.Locator.Get<IAudioSettings>();
        // The settings are read again in Start, so values changed between Awake and Start take
        // effect.
        OnChanged(mAudioSettings);
    }

    private void OnChanged(IAudioSettings audioSettings)
    {
        MusicVolume = audioSettings.MusicVolume;
        EffectVolume = audioSettings.EffectVolume;
        switch (globalSoundType)
        {
            case GlobalSoundType.None:
                break;
            case GlobalSoundType.BackgroundMusic:
                audioSource.volume = audioSettings.MusicVolume;
                break;
            case GlobalSoundType.GameLevelSounds:
                audioSource.volume = audioSettings.EffectVolume;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }


    public void PlayAudio(string pName)
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        // Stop runs before this check, so an empty name just stops playback.
        if (string.IsNullOrEmpty(pName))
        {
            return;
        }
        AudioClip sound = null;
        switch (globalSoundType)
        {
            case GlobalSoundType.None:
                break;
            case GlobalSoundType.BackgroundMusic:
                sound = StaticResourceManager.ResourceManager.MusicByName(pName);
                audioSource.volume = MusicVolume;
                break;
            case GlobalSoundType.GameLevelSounds:
                sound = StaticResourceManager.ResourceManager.ShortSoundByName(pName);
                audioSource.volume = EffectVolume;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // When no clip is found, the source stays stopped and keeps its previous clip.
        if (sound != null)
        {
            audioSource.clip = sound;
            audioSource.Play();
        }
    }

    private void OnDestroy()
    {
        // Releases both settings subscriptions made in Awake.
        mSoundManager.Dispose();
    }

    public void StopAudio()
    {
        audioSource.Stop();
    }
}
