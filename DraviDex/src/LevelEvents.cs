using System;
using DraviDex.Data;
using DraviDex.Spawners;
using Ninject;
using BRARIMEX.Features.Timer;
using UnityEngine;
using UNinja;

/// <summary>
/// Provides methods to change level events like start, win, lose etc!
/// and for cleanup.
/// </summary>
public class LevelEvents: MonoBehaviour
{
    #region Delegates

    /// <summary>
    /// Will dispatch event on level start
    /// </summary>
    public static event EventHandler LevelStarting;

    /// <summary>
    /// Will dispatch event when level is lost
    /// </summary>
    public static event EventHandler OnLevelLost;

    /// <summary>
    /// Will dispatch event when level is won
    /// </summary>
    public static event EventHandler OnLevelWon;
    
    /// <summary>
    /// Will dispatch event when level will be departed
    /// </summary>
    public static event EventHandler OnLevelAborted;

    /// <summary>
    /// Will dispatch event before level will be won
    /// </summary>
    public static event EventHandler OnLevelPreWon;

    /// <summary>
    /// Will dispatch event before level will be lost
    /// </summary>
    public static event EventHandler OnLevelPreLost;

    public static event EventHandler OnLevelPreStart; 
    #endregion

    private IResourcesReadiness mResourceReadiness;
    private bool mResourcesInitialized;
    
    #region Private methods

    /// <summary>
    /// Subscribed per enable, so LevelStarting fires once for each GameTimerEvents.Started signal
    /// while this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        GameTimerEvents.Started += GameTimerOnStarted;
    }

    /// <summary>
    /// Setting this to true also detaches OnReady, so the readiness callback cannot run the
    /// pre-start a second time.
    /// </summary>
    private bool ResourcesInitialized
    {
        get { return mResourcesInitialized; }
        set
        {
            if (value)
                mResourceReadiness.OnReady -= OnReady;
            mResourcesInitialized = value;
        }
    }

    /// <summary>
    /// After starting this script will wait till 
    /// all needed resources will be loaded.
    /// When this is happened level pre start will be executed.
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator Start()
    {
        ResourcesInitialized = false;
        // Polls once per frame until a readiness service is registered, because Start may run
        // before the locator has one.
        while (UKernel.Locator.TryGet<IResourcesReadiness>() == null)
        {
            yield return new WaitForEndOfFrame();
        }
        mResourceReadiness = UKernel.Locator.Get<IResourcesReadiness>();
        // Layer 2 is the readiness layer this level waits for; if it is already ready, pre-start
        // runs at once and no handler is attached.
        if(mResourceReadiness.Ready((int)ResourceLoadImportance.LoadBeforeLevel))
        {
            PreStartCurrentLevel();
        }
        else
        {
            mResourceReadiness.OnReady += OnReady;
        }
    }

    /// <summary>
    /// Ignores every layer but 2 and, once initialized, ignores later signals too, so pre-start
    /// happens only once per Start.
    /// </summary>
    private void OnReady(int pResourceLayer)
    {
        if(ResourcesInitialized)
            return;
        
        if (pResourceLayer == (int)ResourceLoadImportance.LoadBeforeLevel)
        {            
            PreStartCurrentLevel();
            ResourcesInitialized = true;
        }
    }

    private void OnDisable()
    {
        GameTimerEvents.Started -= GameTimerOnStarted;
        // mResourceReadiness is only assigned in Start after the wait loop, so disabling before
        // then reaches this line with it unset.
        mResourceReadiness.OnReady -= OnReady;
    }

    private void GameTimerOnStarted(IWatch sender, DateTime signalTime)
    {
        if (LevelStarting != null) 
            LevelStarting(null, null);
    }

    /// <summary>
    /// Clears the tower health on the HUD before listeners run, so that no values from the previous
    /// level are shown while the new one starts.
    /// </summary>
    public static void PreStartCurrentLevel()
    {
        ClearHud();

        if (OnLevelPreStart != null)
            OnLevelPreStart(null, null);
    }

    private static void ClearHud()
    {
        HudData data = UKernel.Locator.Get<HudData>();
        data.TowerHealth = 0;
        data.TowerMaxHealth = 0;
    }
    #endregion

    #region Public properties

    /// <summary>
    /// Blocks level conclusion while a death camera is running
    /// </summary>
    /// <users>PlayerDeathCamera, TowerDeathCamera</users>
    public static bool LevelEventsBlocked = false;
    #endregion

    /// <summary>
    /// Will be used when level is won!
    /// </summary>
    public static void WinCurrentLevel()
    {
        if(LevelEventsBlocked)
            return;
        Debug.Log("VICTORY");
        // Won listeners run before FinishCurrentLevel stops the timer and raises OnLevelAborted;
        // LoseCurrentLevel uses the opposite order.
        if (OnLevelWon != null)
            OnLevelWon(null, null);
        FinishCurrentLevel();
    }

    /// <summary>
    /// Will be used when level is lost!
    /// </summary>
    public static void LoseCurrentLevel()
    {
        if(LevelEventsBlocked)
            return;
        Debug.Log("YOU LOSE");
        FinishCurrentLevel();
        if (OnLevelLost != null)
            OnLevelLost(null, null);
    }

    /// <summary>
    /// Will be used when tower is destroyed
    /// Main logic is in TowerDeathCamera script
    /// </summary>
    public static void PreLoseLevel()
    {
        if(LevelEventsBlocked)
            return;
        if (OnLevelPreLost != null)
            OnLevelPreLost(null, null);
    }

    /// <summary>
    /// Will be used when last enemy boss is killed
    /// </summary>
    public static void PreWinLevel()
    {
        if(LevelEventsBlocked)
            return;
        if (OnLevelPreWon != null)
            OnLevelPreWon(null, null);
    }

    public static void Ressurect(bool pInSameSpot)
    {
        PlayerSpawner.SpawnPlayer(pInSameSpot);
    }
    
    public static void RestartLevel()
    {
        if(LevelEventsBlocked)
            return;
        // Finish runs first so the timer stops and aborted listeners clean up before pre-start
        // listeners prepare the level again.
        FinishCurrentLevel();
        PreStartCurrentLevel();
    }
    
    /// <summary>
    /// Stops the game timer and raises OnLevelAborted; every win, lose and restart passes through
    /// here.
    /// </summary>
    public static void FinishCurrentLevel()
    {
        if(LevelEventsBlocked)
            return;
        GameTimer.Stop();
        if (OnLevelAborted != null)
            OnLevelAborted(null, null);
    }

    public static void StartLevel()
    {
        GameTimer.Restart();
    }
}
