using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BRARIMEX.Features.Timer;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Unity component that advances registered tickables once per frame, at end of frame, from a
/// coroutine.
/// </summary>
public sealed class UTickService : MonoBehaviour, ITickService
{
    private readonly WaitForEndOfFrame mWaitForEndOfFrame = new WaitForEndOfFrame();
    private readonly List<ITickable> mTickables = new List<ITickable>();

    private Coroutine _tickCoroutine;
    /// <summary>
    /// When true, a zero Time.timeScale also counts as paused.
    /// </summary>
    [SerializeField] private bool _considerTimeScale = true;
    private bool _isPaused;
    private bool _isDirty;
    private bool _isRunning;

    private static readonly HashSet<UTickService> ServiceRegistry = new HashSet<UTickService>();
    private static UTickService mSharedService;

    #region Properties

    /// <summary>
    /// Created the first time it is needed, on a new GameObject; later calls return that same
    /// instance while it is alive.
    /// </summary>
    public static UTickService Shared
    {
        get
        {
            if (mSharedService != null)
            {
                return mSharedService;
            }
			
            var go = new GameObject("UTickService [Shared]");
            mSharedService = go.AddComponent<UTickService>();
			
            return mSharedService;
        }
    }

    /// <summary>
    /// Returns a reference to a Shared-instance.
    /// </summary>
    public static UTickService Get()
    {
        return Shared;
    }

    /// <summary>
    /// Returns a reference to a component that placed uppon the GameObject, or returns a Shared-instance - if goes no have one.
    /// </summary>
    public static UTickService Get(GameObject go)
    {
        // With a GameObject, returns the service already on it or adds one, rather than falling
        // back to the shared one. Unity's == is used, as ?? would take the editor's stand-in for a
        // missing component as a service.
        if (go == null)
        {
            return Get();
        }
        var service = go.GetComponent<UTickService>();
        return service != null ? service : go.AddComponent<UTickService>();
    }

    /// <summary>
    /// Returns all instance, that have been placed on any GameObject.
    /// </summary>
    public static IEnumerable<UTickService> Services
    {
        get { return ServiceRegistry; }
    }

    public bool ConsiderTimeScale
    {
        get { return _considerTimeScale; }
        set { _considerTimeScale = value; }
    }

    public bool IsRunning
    {
        get
        {
            // Also false while the component is disabled, even if it was started.
            return _isRunning && enabled;
        }
        set
        {
            // Only real changes start or stop the coroutine.
            if (value != IsRunning)
            {
                if (value)
                {
                    Start();
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    public bool IsPaused
    {
        get
        {
            if (!Application.isPlaying)
            {
                // Outside play mode the service always reports itself paused.
                return true;
            }

            return ConsiderTimeScale ? _isPaused || Time.timeScale <= 0.0f : _isPaused;
        }
        set { _isPaused = value; }
    }

    public IEnumerable<ITickable> Tickables
    {
        get
        {
            if (mTickables == null)
            {
                yield break;
            }
            foreach (var tickable in mTickables)
            {
                if (tickable != null)
                {
                    yield return tickable;
                }
                else
                {
                    // Null entries are skipped here and removed later in Update, because the list
                    // cannot change while it is being walked.
                    _isDirty = true;
                }
            }
        }
    }
    #endregion

    public void Register(ITickable tickable)
    {
        if (tickable == null)
        {
            throw new ArgumentNullException("tickable");
        }

        // Stamping at registration keeps the first tick from counting time before the tickable was
        // added.
        tickable.LastTick = Stopwatch.GetTimestamp();
        mTickables.Add(tickable);
    }

    public void Stop()
    {
        _isRunning = false;
        // The coroutine was started by its method name, so stopping by that name ends it at once
        // and a Start in the same frame cannot leave two loops running.
        StopCoroutine("TickCoroutine");
        _tickCoroutine = null;
    }

    #region Unity events
    public void Awake()
    {
        // Add returning false means this instance was already registered.
        if (!ServiceRegistry.Add(this))
        {
            Debug.LogError("Unexpected error: Add to Service Registry.");
        }
    }

    public void Start()
    {
        // Also runs from OnEnable; the null check keeps a second coroutine from starting.
        _isRunning = enabled = true;
        if (_tickCoroutine == null)
        {
            _tickCoroutine = StartCoroutine("TickCoroutine");
        }
    }

    public void Update()
    {
        if (!_isDirty)
        {
            return;
        }
        _isDirty = false;
        // The cleanup flagged by the Tickables enumerator runs here, outside the tick loop.
        mTickables.RemoveAll(x => x == null);
    }

    public void OnEnable()
    {
        Start();
    }

    public void OnDisable()
    {
        // Unity stops coroutines only when the object is deactivated, not when the component is
        // disabled, so the loop is stopped here and the handle cleared so OnEnable can start a new
        // one.
        StopCoroutine("TickCoroutine");
        _tickCoroutine = null;
    }

    public void OnDestroy()
    {
        if (!ServiceRegistry.Remove(this))
        {
            Debug.LogError("Unexpected error: Remove from Service Registry.");
        }
    }
    #endregion

    public void OnApplicationFocus(bool isFocused)
    {
    }

    public void OnApplicationPause(bool isPaused)
    {
    }

    #region Coroutines
    private IEnumerator TickCoroutine()
    {
        long mTimeStamp = Stopwatch.GetTimestamp();

        // Every tickable is restamped when the loop starts, so time spent stopped is not counted.
        foreach (var tickable in Tickables)
        {
            tickable.LastTick = mTimeStamp;
        }

        yield return mWaitForEndOfFrame;

        while (IsRunning)
        {
            if (IsPaused)
            {
                // While paused, nothing is ticked; on leaving pause every LastTick is moved to now
                // so the paused stretch is skipped.
                while (IsPaused)
                {
                    yield return mWaitForEndOfFrame;
                }

                mTimeStamp = Stopwatch.GetTimestamp();

                foreach (var tickable in Tickables)
                {
                    tickable.LastTick = mTimeStamp;
                }
            }

            mTimeStamp = Stopwatch.GetTimestamp();

            // A copy is walked, so a tickable may register another from inside its Tick.
            foreach (var tickable in new List<ITickable>(Tickables))
            {
                // Stamps come from Stopwatch ticks, so tickables measure real time regardless of
                // the time scale.
                tickable.Tick(mTimeStamp);
            }

            yield return mWaitForEndOfFrame;
        }
    }
    #endregion
}
