using System;
using BRARIMEX.Features.Timer;

/// <summary>
/// The current level timer. TimerSetup sets it for each level; GameTimer and GameTimerEvents
/// forward to whichever timer is current.
/// </summary>
public static class GameTimers
{
    private static IDuplexTimer mGameTimer;

    /// <summary>
    /// Moves the Started forwarding from the old timer to the new one, so GameTimerEvents
    /// listeners stay subscribed across levels.
    /// </summary>
    public static IDuplexTimer GameTimer
    {
        get { return mGameTimer; }
        set
        {
            if (mGameTimer != null)
                mGameTimer.Started -= GameTimerEvents.OnStarted;
            mGameTimer = value;
            if (mGameTimer != null)
                mGameTimer.Started += GameTimerEvents.OnStarted;
        }
    }
}

/// <summary>
/// Facade over the current timer; without one, both calls do nothing.
/// </summary>
public static class GameTimer
{
    public static void Stop()
    {
        if (GameTimers.GameTimer != null)
            GameTimers.GameTimer.Stop();
    }

    public static void Restart()
    {
        if (GameTimers.GameTimer != null)
            GameTimers.GameTimer.Restart();
    }
}

public static class GameTimerEvents
{
    /// <summary>
    /// Raised when the current timer starts; listeners may subscribe before any timer is set.
    /// </summary>
    public static event WatchEventHandler Started;

    internal static void OnStarted(IWatch sender, DateTime signalTime)
    {
        if (Started != null)
            Started(sender, signalTime);
    }
}
