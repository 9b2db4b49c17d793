using System;

namespace BRARIMEX.Features.Timer
{
    /// <summary>
    /// Represents a simple external callable timer, that has several directions.
    /// </summary>
    [Serializable]
    public class ExternalDuplexTimer : DuplexTimerBase, ITickable
    {

        #region Events
        /// <summary>
        /// Occurs when instance's state has been changed by external source.
        /// </summary>
        public event TimerEventHandler Ticked;
        #endregion


        #region Ctors
        /// <summary>
        /// Leaves Interval at zero, so it must be set before Start.
        /// </summary>
        public ExternalDuplexTimer()
        {
        }

        public ExternalDuplexTimer(TimerSettings settings)
        {
            // WrapMode comes first: Direction is stored under the WrapMode that is in place when
            // it is set.
            InitialTime = settings.InitialTime;
            Interval = settings.Interval;
            WrapMode = settings.WrapMode;
            Direction = settings.Direction;
        }

        #endregion


        #region ITickable
        
        private long mLastTick;

        /// <summary>
        /// Property is used for store the last tick time (stamp).
        /// </summary>
        public long LastTick
        {
            get { return mLastTick; }
            set { mLastTick = value; }
        }

        /// <summary>
        /// Updates a internal state of instance.
        /// </summary>
        /// <param name="currentTime">Current time (stamp).</param>
        public void Tick(long currentTime)
        {
            // A stopped timer ignores ticks but takes note of the time, so its next tick after
            // Start does not count the stopped stretch.
            if (!IsRunning)
            {
                LastTick = currentTime;
                return;
            }

            // LastTick is zero-value, when instance was added into the service for the first time
            if (LastTick == 0)
            {  
                // A zero stamp means no earlier tick, so the first tick adds no time.
                LastTick = currentTime;
            }
            
            // Adds the time since the last tick, stamps turned into time ticks; crossing the
            // interval raises elapsed inside this assignment.
            ElapsedTicks += (currentTime - LastTick) * TimeSpan.TicksPerSecond / System.Diagnostics.Stopwatch.Frequency;
            LastTick = currentTime;

            // Ticked fires after any elapsed handling, so it sees the count after any reset.
            OnTickedEvent();
        }
        #endregion


        #region Overrides TimerBase
        /// <summary>
        /// Resets the current instance.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // A cleared stamp makes the next tick start measuring from its own time.
            LastTick = 0;
        }
        #endregion


        #region Events
        private void OnTickedEvent()
        {
            if (Enabled && Ticked != null)
            {
                Ticked(this, DateTime.Now);
            }
        }
        #endregion
    }
}
