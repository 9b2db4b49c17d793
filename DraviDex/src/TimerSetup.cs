/*
 * Builds the game's level timer from inspector settings at Start. It converts the serialized time
 * spans into TimerSettings, creates an ExternalDuplexTimer, registers it with the Unity tick
 * service and publishes it as GameTimers.GameTimer. The timer's Elapsed event is wired so that
 * each signal reports a timeout to LevelConclusionListener.
 */
using UnityEngine;
using System;
using BRARIMEX.Features.Timer;
using DraviDex;

public class TimerSetup : MonoBehaviour {

    public TimerSettingsSerialized gameTimer = new TimerSettingsSerialized();
    
    public void Start()
    {
        var mTickService = TickServiceFactory.GetService(TickServiceType.Unity3D);
        var mCustomTimer = new ExternalDuplexTimer(gameTimer.Settings);
        mTickService.Register(mCustomTimer);
		GameTimers.GameTimer = mCustomTimer;

        SubscribePersistentEvents(mCustomTimer);
    }

    #region persistent eventhandlers

    private void SubscribePersistentEvents(ExternalDuplexTimer pTimer)
    {
        pTimer.Elapsed += PTimerOnElapsed;
    }

    private void PTimerOnElapsed(IWatch sender, DateTime signalTime)
    {
        LevelConclusionListener.Timeout();
    }
	#endregion

    [Serializable]
    public class TimeSpanSerialized
    {
        public int days;
        public int hours;
        public int minutes;
        public int seconds;
        public int milliseconds;

        public TimeSpan TimeSpan
        {
            // For example, 0 days, 0 hours, 2 minutes, 30 seconds and 0 ms gives 00:02:30. Fields
            // past their usual range carry over, so 90 seconds gives 00:01:30.
            get { return new TimeSpan(days, hours, minutes, seconds, milliseconds); }
        }
    }

    [Serializable]
    public class TimerSettingsSerialized
    {
        public TimeSpanSerialized initialTime;
        public TimeSpanSerialized interval;
        public TimerDirection direction;
        public TimerWrapMode wrapMode;

        public TimerSettings Settings
        {
            get
            {
                // A fresh TimerSettings is built on each read from the current field values.
                return new TimerSettings
                {
                    InitialTime = initialTime.TimeSpan,
                    Interval = interval.TimeSpan,
                    Direction = direction,
                    WrapMode = wrapMode
                };
            }
        }
    }
}
