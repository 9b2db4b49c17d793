/*
 * Serializable value carrying a timer's start time, interval, direction and wrap mode, which a
 * timer can copy into its own properties.
 */
using System;
using UnityEngine;

namespace BRARIMEX.Features.Timer
{
    [Serializable]
    public struct TimerSettings
    {
        #region Fields
        [SerializeField] private TimeSpan mInitialTime;
        [SerializeField] private TimeSpan mInterval;
        [SerializeField] private TimerDirection mDirection;
        [SerializeField] private TimerWrapMode mWrapMode;
        #endregion

        /// <summary>
        /// Use this rather than default(TimerSettings). The default struct has a zero Interval, and
        /// TimerBase.Start throws on that. This gives a 1-second interval going Up, stopping once,
        /// from zero.
        /// </summary>
        public static TimerSettings Default
        {
            get
            {
                // Each read builds a fresh copy, so changing the returned value never changes
                // later defaults.
                return new TimerSettings 
                    {
                        InitialTime = TimeSpan.Zero,
                        Interval = TimeSpan.FromMilliseconds(1000),
                        Direction = TimerDirection.Up,
                        WrapMode = TimerWrapMode.Once
                    };
            }
        }

        public TimeSpan InitialTime
        {
            get { return mInitialTime; }
            set { mInitialTime = value; }
        }

        public TimeSpan Interval
        {
            get { return mInterval; }
            set { mInterval = value; }
        }

        public TimerDirection Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }
        public TimerWrapMode WrapMode
        {
            get { return mWrapMode; }
            set { mWrapMode = value; }
        }
    }
}
