/*
 * Trap that plays a sound and an animation clip when ExecutrTrap is called. Awake copies the
 * animation component's default clip into a "start" clip of frames 0 to 1 and turns off automatic
 * play. When a sound is set, Awake also makes sure an AudioSource exists, with its volume taken
 * from the audio settings. At each level start, the object is activated and the start clip plays
 * for two frame ends before it is stopped.
 */
using System;
using System.Collections;
using DraviDex;
using Ninject;
using UNinja;
using UnityEngine;

public class TrapSlave : AbstractTrapSlave
{
    public AudioClip Sound;
    public AnimationClip AnimationClip;
    public Animation AnimationComponent;
    private string mStartAnimName = "start";

    // Use this for initialization
    void Awake()
    {
        if (AnimationComponent == null && animation != null)
            AnimationComponent = animation;

        if (AnimationComponent != null)
        {
            AnimationComponent.AddClip(AnimationComponent.clip, mStartAnimName, 0, 1);
            // Clamp plays the start clip once instead of looping.
            AnimationComponent[mStartAnimName].wrapMode = WrapMode.Clamp;
        }
        
        if (AnimationComponent != null)
        {
            // Higher layers take blend weight before lower ones, so the trap clip wins over clips
            // on lower layers.
            if (AnimationClip != null) AnimationComponent[AnimationClip.name].layer = 5;
            AnimationComponent.playAutomatically = false;
        }

        if (Sound != null)
        {
            var source = gameObject.GetComponent<AudioSource>();
            if (source == null)
                source = gameObject.AddComponent<AudioSource>(); // add audio source if it's not exist
            var audioSettings = UKernel.Locator.Get<IAudioSettings>();
            if (audioSettings != null && source != null) source.volume = audioSettings.EffectVolume;
        }

        LevelEvents.LevelStarting += LevelEventsLevelStarting;
        LevelEvents.OnLevelAborted += LevelEventsOnOnLevelFinish;
    }

	private void LevelEventsOnOnLevelFinish(object sender, EventArgs eventArgs)
	{

	}

	private void LevelEventsLevelStarting(object sender, EventArgs eventArgs)
    {
		// A coroutine cannot start on an inactive object, so the trap is activated first.
		if (!gameObject.activeInHierarchy) gameObject.SetActive(true);

	    // The inner call is the private iterator method StartCoroutine below, not
	    // MonoBehaviour.StartCoroutine.
	    StartCoroutine(StartCoroutine());
    }

    private IEnumerator StartCoroutine()
    {
        if (AnimationComponent != null)
        {
            AnimationComponent.Play(mStartAnimName);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            AnimationComponent.Stop(mStartAnimName);
        }

        yield return null;
    }

    void OnDestroy()
    {
        LevelEvents.LevelStarting -= LevelEventsLevelStarting;
        LevelEvents.OnLevelAborted -= LevelEventsOnOnLevelFinish;
    }

    public override void ExecutrTrap()
    {
        if (Sound != null)
        {
            audio.PlayOneShot(Sound);
        }

        if (AnimationComponent != null && AnimationClip != null)
        {
            AnimationComponent.Play(AnimationClip.name);
        }
    }
}
