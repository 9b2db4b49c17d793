/*
 * Loads level scenes and decides how a level ends. ChangeLevel looks the name up in
 * LevelInfoHolder, stores it in CurrentLevelInfo, raises LevelChanging and runs LoadLevelAsync on
 * a temporary GameObject, because this static class has no MonoBehaviour of its own.
 * LoadLevelAsync tries an asset bundle first, then loads the scene, then waits for the resource
 * layer, reporting each stage as one third of LevelLoadingProgress before it invokes the callback.
 * TryConcludeLevel maps conclusion events onto the current level's endings and calls the matching
 * LevelEvents method.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Ninject;
using UnityEngine;
using UNinja;

public static class LevelOperations
{
    #region Delegates
    public delegate void LoadingAdditive(string pLevelName);

    public static event EventHandler LevelChanging;
    #endregion

    /// <summary>
    /// Replaced on each ChangeLevel call, even when the name is not found, in which case it wraps
    /// null; AwardInfoGatherer and TryConcludeLevel read its Value.
    /// </summary>
    public static IReadOnlyProperty<PersistentLevelInfo> CurrentLevelInfo;

    /// <summary>
    /// Will change level to the passed name!
    /// </summary>
    /// <param name="pLevelName"></param>
    /// <param name="pAction"></param>
    public static void ChangeLevel(string pLevelName, Action<bool> pAction = null)
    {
        PersistentLevelInfo mLevelInfo = LevelInfoHolder.Instance.LevelInfos.FirstOrDefault(item => item.LevelName == pLevelName);
        if (mLevelInfo == null)
        {
            Debug.LogError("Trying to load level that isnt present. Level name =  " + pLevelName);
        }
       CurrentLevelInfo = new Property<PersistentLevelInfo>(LevelInfoHolder.Instance.LevelInfos.FirstOrDefault(item => item.LevelName == pLevelName));

       if (mLevelInfo != null)
       {
           if (LevelChanging != null)
               LevelChanging(null, null);
           // The runner is marked DontDestroyOnLoad in CoroutineExecutor, so it survives the scene
           // change that LoadLevelAsync itself triggers and loading continues across it.
           ExecuteCoroutine(LoadLevelAsync(mLevelInfo, pAction));
       }
       else
       {
           Debug.LogError("No LevelInfo was found for level " + pLevelName + ". You should totally check LevelInfoHolder.");
       }
    }


    /// <summary>
    /// Runs from 0 to 1 in three thirds: bundle download up to 0.33, scene load from 0.33 to about
    /// 0.67, and the resource layer from 0.67 to 1. It is reset to 0 at the start of each load.
    /// </summary>
    public static float LevelLoadingProgress = 0;

    public static IEnumerator LoadLevelAsync(PersistentLevelInfo pLevelInfo, Action<bool> pAction = null)
    {
        string mLevelName = pLevelInfo.LevelSceneName;

        LevelLoadingProgress = 0;
        WWW mWww = null;
        bool mLoadFromBundleFailed = false;
        // Any exception while building the URL or the WWW request is treated as having no bundle,
        // and the scene is then expected in build settings.
        try
        {
            string mUrl = AssetBundleLoader.GetAssetBundleURL(mLevelName+".unity3d");
            mWww = new WWW(mUrl);
        }
        catch
        {
            Debug.Log("Bundle not found for level " + mLevelName + " Will load from build settings");
            mLoadFromBundleFailed = true;
        }
        if (!mLoadFromBundleFailed)
        {

            while (!mWww.isDone)
            {
                LevelLoadingProgress = mWww.progress/3;
                yield return new WaitForEndOfFrame();
            }

            AssetBundleRequest mLoad = mWww.assetBundle != null ? mWww.assetBundle.LoadAsync(mLevelName, typeof(UnityEngine.Object)) : null;
            while ((mLoad != null) && !mLoad.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // Reached both after a bundle download and when there is none; if Unity still cannot load
        // the scene by name, the callback gets false and the coroutine ends without loading.
        if (!Application.CanStreamedLevelBeLoaded(mLevelName))
        {
            Debug.LogError("You want to load level " + mLevelName +
                                   " without bundle, but you don't even want to add it to build settings");

            if (pAction != null)
                pAction(false);
            yield break;
        }

        UnityEngine.AsyncOperation mAsync = Application.LoadLevelAsync(mLevelName);
        mAsync.allowSceneActivation = true;

        while (!mAsync.isDone)
        {
            LevelLoadingProgress = 0.33f + mAsync.progress / 3;
            yield return new WaitForEndOfFrame();
        }

        IResourcesReadiness resourceReadiness = UKernel.Locator.Get<IResourcesReadiness>();
        IDisposable mDisposable = null;

        // The main menu waits for LoadBeforeMenu resources, and every other mission type waits for
        // LoadBeforeLevel.
        int mLayer = 0;
        if (pLevelInfo.LevelMissionType == LevelMissionType.MainMenu)
        {
            mLayer = (int)ResourceLoadImportance.LoadBeforeMenu;
        }
        else
        {
            mLayer = (int)ResourceLoadImportance.LoadBeforeLevel;
        }

        if (mLayer != 0)
        {
            if (resourceReadiness.Ready(mLayer))
            {
                LevelLoadingProgress = 1;
            }
            else
            {
                // Maps the layer's progress onto the last third; for example, progress 0.5 gives
                // 0.67 + 0.167 ≈ 0.83. Progress must reach 1 for the wait below to end.
                mDisposable = resourceReadiness.LoadingProgress.Subscribe(item =>
                                    {
                                        if (item.Layer == mLayer)
                                        {
                                            LevelLoadingProgress = 0.67f + item.Progress/3;
                                        }
                                    });
            }
        }

        // Ends when the Ready branch has set 1 or when the subscription reports full progress; the
        // subscription is disposed only after this wait, because it is what drives the value up to
        // 1.
        while (LevelLoadingProgress < 1)
        {
            yield return new WaitForEndOfFrame();
        }

        if (mDisposable != null)
            mDisposable.Dispose();

        if (pAction != null)
            pAction(true);

        // The bundle is unloaded one frame after the callback, with false, so objects already
        // loaded from it stay in memory.
        yield return new WaitForEndOfFrame();

        if ((mWww != null) && (mWww.assetBundle != null))
        {
            mWww.assetBundle.Unload(false);
        }
    }

    /// <summary>
    /// Uses the same bundle-then-build-settings sequence as LoadLevelAsync, but adds the scene to
    /// the open ones, reports no progress and does not wait for resources; the callback runs one
    /// frame after the load completes.
    /// </summary>
    public static IEnumerator LoadSceneAsyncAdditive(string pLevelName, Action<bool> pAction = null)
    {
        WWW mWww = null;
        bool mLoadFromBundleFailed = false;
        try
        {
            string mUrl = AssetBundleLoader.GetAssetBundleURL(pLevelName+".unity3d");
            mWww = new WWW(mUrl);
        }
        catch
        {
            Debug.Log("Bundle not found for level " + pLevelName + " Will load from build settings");
            mLoadFromBundleFailed = true;
        }
        if (!mLoadFromBundleFailed)
        {

            while (!mWww.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            AssetBundleRequest mLoad = mWww.assetBundle != null ? mWww.assetBundle.LoadAsync(pLevelName, typeof(UnityEngine.Object)) : null;
            while ((mLoad != null) && !mLoad.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        if (!Application.CanStreamedLevelBeLoaded(pLevelName))
        {
            Debug.LogError("You want to load level without bundle, but you don't want to add it to build settings");

            if (pAction != null)
                pAction(false);
            yield break;
        }

        UnityEngine.AsyncOperation mAsync = Application.LoadLevelAdditiveAsync(pLevelName);
        mAsync.allowSceneActivation = true;
        while (!mAsync.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        if (pAction != null)
            pAction(true);

        if ((mWww != null) && (mWww.assetBundle != null))
        {
            mWww.assetBundle.Unload(false);
        }
    }

    /// <summary>
    /// Checks every ending of the current level whose event type matches, so a level with two
    /// matching endings acts on both. Win endings pre-win on AllEnemyBossesKilled and win at once
    /// on Timeout, FinishPointReached or AllEnemyMobsKilled; a Win ending with any other event does
    /// nothing. Lose endings lose at once on Timeout, pre-lose on AllTowersKilled and throw for any
    /// other event.
    /// </summary>
    public static void TryConcludeLevel(LevelConclusionEventType pEventType)
    {
        ///In case level conclusion event is actual for current level
        for (int i = 0; i < CurrentLevelInfo.Value.LevelEndings.Count; i++)
        {
            if (CurrentLevelInfo.Value.LevelEndings[i].LevelConclusionEventType == pEventType)
            {
                ///Checking with which result it is actual to lose or to win level :)
                switch (CurrentLevelInfo.Value.LevelEndings[i].LevelResultType)
                {
                    case LevelResultType.None:
                        break; ///nothing
                    case LevelResultType.Win:
                        switch (pEventType)
                        {
                                ///Special killAllBosses case
                            case LevelConclusionEventType.AllEnemyBossesKilled:
                                LevelEvents.PreWinLevel();
                                break;
                            case LevelConclusionEventType.Timeout:
                            case LevelConclusionEventType.FinishPointReached:
                            case LevelConclusionEventType.AllEnemyMobsKilled:
                                LevelEvents.WinCurrentLevel();
                                break;
                        }
                        break;
                    case LevelResultType.Lose:
                        switch (pEventType)
                        {
                            case LevelConclusionEventType.Timeout:
                                LevelEvents.LoseCurrentLevel();
                                break;
                            case LevelConclusionEventType.AllTowersKilled:
                                LevelEvents.PreLoseLevel();
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("pEventType");
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
   
    #region Executing Coroutine as Delegates
    /// <summary>
    /// Method that executes coroutines as delegates.
    /// Works like calling Coroutine.StartCoroutine (coroutine)
    /// </summary>
    /// <param name="coroutine">IEnumerator coroutine, simply write your coroutine</param>
    private static void ExecuteCoroutine(IEnumerator coroutine)
    {
        GameObject coroutineRunnerObject = new GameObject("[Coroutine Runner]");
        MonoBehaviour coroutineExecutor = coroutineRunnerObject.AddComponent<DontDestroyOnLoad>();
        coroutineExecutor.StartCoroutine(CoroutineExecutor(coroutineExecutor, coroutine));
    }

    /// <summary>
    /// Coroutine method. To execute coroutine as simple delegate you need to execute it through  ExecuteCoroutine(...)
    /// </summary>
    /// <param name="executor">Executor component</param>
    /// <param name="coroutine">Coroutine itself</param>
    private static IEnumerator CoroutineExecutor(UnityEngine.Component executor, IEnumerator coroutine)
    {
        UnityEngine.Object.DontDestroyOnLoad(executor);

        // Steps the wrapped coroutine by hand and passes each yielded value on, so Unity still
        // honours the waits inside it; the runner object is destroyed once the wrapped coroutine
        // finishes, including after an early yield break.
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }

        UnityEngine.Object.Destroy(executor.gameObject);
    }
    #endregion
}
