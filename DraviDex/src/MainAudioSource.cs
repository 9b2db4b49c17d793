/*
 * Routes game-wide music through the registered SpecialAudioSource components. At level start it
 * stops every registered source and picks a random background track from the current level info.
 * Once the resource manager reports that the load succeeded, it plays that track on the first
 * background-music source. On a won or lost level it plays the same end-level track. The source
 * list is static, filled through AddAudioSource, and replaced with an empty list when this
 * component is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using DraviDex.Spawners;
using UnityEngine;

public class MainAudioSource : MonoBehaviour
{
    /// <summary>
    /// Tracks the first enabled instance. A second instance only logs a message and still
    /// subscribes to the level events.
    /// </summary>
    private static MainAudioSource Instance;
    public static List<SpecialAudioSource> specialAudioSources = new List<SpecialAudioSource>();

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.Log("More than one MainAudioSource registered");
        }

        LevelEvents.OnLevelLost += LevelEventsOnOnLevelLost;
        LevelEvents.OnLevelWon += LevelEventsOnOnLevelWon;
        LevelEvents.LevelStarting += LevelEventsOnLevelStarting;
    }

    private void LevelEventsOnLevelStarting(object sender, System.EventArgs eventArgs)
    {
        foreach (var specialAudioSource in specialAudioSources)
        {
            specialAudioSource.StopAudio();
        }

        var mSoundName = LevelOperations.CurrentLevelInfo.Value.BackgroundMusicName.GetRandom();
        // With a null name, every source stays stopped and no load is requested.
        if (mSoundName == null)
        {
            return;
        }
        StaticResourceManager.ResourceManager.LoadingRequest(new ResourceLoadRequest()
        {
            Key = mSoundName,
            resourceLoadImportance = ResourceLoadImportance.LoadBeforeLevel,
            OnDone = (s, b) =>
            {
                // b carries the load outcome; if the load failed, nothing plays.
                if (b)
                {
                    PlayAudio(mSoundName, GlobalSoundType.BackgroundMusic);
                }
            },
            resourceType = ResourceType.LongAudioClips
        });
    }

    public static void AddAudioSource(SpecialAudioSource pSpecialAudioSource)
    {
        specialAudioSources.Add(pSpecialAudioSource);
    }

    public static void PlayAudio(string pSoundName, GlobalSoundType pGlobalSoundType)
    {
        // Only the first source of the requested type plays, and if none is registered the call
        // does nothing.
        var first = specialAudioSources.FirstOrDefault(item => item.globalSoundType == pGlobalSoundType);
        if(first!=null)
        {
            first.PlayAudio(pSoundName);
        }
    }

    private void LevelEventsOnOnLevelWon(object sender, System.EventArgs eventArgs)
    {
        PlayAudio("Endgame_Endlevel_One_more_Resident", GlobalSoundType.BackgroundMusic);
    }

    private void LevelEventsOnOnLevelLost(object sender, System.EventArgs eventArgs)
    {
        PlayAudio("Endgame_Endlevel_One_more_Resident", GlobalSoundType.BackgroundMusic);
    }

    private void OnDisable()
    {
        // Clearing the static slot lets the next enabled instance take it.
        Instance = null;
        LevelEvents.OnLevelLost -= LevelEventsOnOnLevelLost;
        LevelEvents.OnLevelWon -= LevelEventsOnOnLevelWon;
        LevelEvents.LevelStarting -= LevelEventsOnLevelStarting;
    }

    private void OnDestroy()
    {
        // The list is replaced rather than cleared, so sources registered in the next scene start
        // from an empty list.
        specialAudioSources = new List<SpecialAudioSource>();
    }
}
