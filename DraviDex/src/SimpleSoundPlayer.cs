/*
 * Keeps the volume of the GameObject's AudioSource in step with the audio settings. Start applies
 * the current music or effect volume, chosen by globalSoundType, and subscribes so that every
 * later settings change applies it again. Disabling disposes that subscription.
 */
using System;
using System.Reactive.Disposables;
using UnityEngine;
using DraviDex;
using Ninject;
using BRARIMEX.Reactive.Extensions;
using UNinja;

[RequireComponent(typeof(AudioSource))]
public class SimpleSoundPlayer : MonoBehaviour
{
    public GlobalSoundType globalSoundType = GlobalSoundType.GameLevelSounds;
    private readonly SerialDisposable mAudioSettingsHandler = new SerialDisposable();

    public void Start()
    {
        var mAudioSettings = UKernel.Locator.Get<IAudioSettings>();
        mAudioSettingsHandler.Disposable = mAudioSettings.OnPropertyChanged(() => OnChanged(mAudioSettings));
        OnChanged(mAudioSettings);
    }

    private void OnChanged(IAudioSettings pAudioSettings)
    {
        switch (globalSoundType)
        {
            // None leaves the volume untouched.
            case GlobalSoundType.None:
                break;
            case GlobalSoundType.BackgroundMusic:
                // audio is the legacy Component shortcut to the AudioSource, which
                // RequireComponent guarantees is present.
                audio.volume = pAudioSettings.MusicVolume;
                break;
            case GlobalSoundType.GameLevelSounds:
                audio.volume = pAudioSettings.EffectVolume;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnDisable()
    {
        if (mAudioSettingsHandler != null && !mAudioSettingsHandler.IsDisposed)
        {
            // Start runs only once per component, so after a disable and re-enable the volume no
            // longer follows the settings.
            mAudioSettingsHandler.Dispose();
        }
    }
}
