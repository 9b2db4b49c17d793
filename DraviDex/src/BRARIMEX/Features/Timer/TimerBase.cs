using System;

namespace BRARIMEX.Features.Timer
{
    /// <summary>
    /// Represents a base class for timers.
    /// </summary>
    public abstract class TimerBase : WatchBase, ITimer
    {
        protected TimerBase()
        {
            // New timers raise their events unless this is turned off.
            Enabled = true;
        }


        // -----------------------
        #region Events
        /// <summary>
        /// Occurs when the interval elapses.
        /// </summary>
        public event TimerEventHandler Elapsed;
        #endregion


        // -----------------------
        #region ITimer

        /// <summary>
        /// Gets or sets a value indicating whether instance is enabled. If true, event signaling is enabled. If false, event signaling is disabled.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets an internal ticks counter. You can assign this property if needed, 
        /// e.g. Decrementing: ITimer.ElapsedTicks = ITimer.RemainingTicks; <see cref="ITimer.RemainingTicks"/>
        /// </summary>
        public sealed override long ElapsedTicks
        {
            get { return base.ElapsedTicks; }
            protected set
            {
                base.ElapsedTicks = value;

                // Every assignment is checked, so one large step past Interval still raises
                // elapsed exactly once for that step.
                if (base.ElapsedTicks >= Interval.Ticks)
                {
                    OnElapsedEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets an interval of time, when <see cref="ITimer.Elapsed"/> will occurs.
        /// </summary>
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Gets or sets an initial <see cref="ITimer.ElapsedTime"/> value when timer was first started (<see cref="Start"/>).
        /// </summary>
        public TimeSpan InitialTime { get; set; }

        /// <summary>
        /// Gets a time remaining, that can be counted up to reaching an Interval.<para>
        /// This is always Interval - ElapsedTime value.</para>
        /// </summary>
        public TimeSpan RemainingTime
        {
            // Clamped at zero, e.g. a 1000 ms interval with 1200 ms elapsed gives 0 instead of
            // -200 ms.
            get { return TimeSpan.FromTicks(Math.Max(0, Interval.Ticks - ElapsedTicks)); }
        }
        #endregion
        
        
        // -----------------------
        #region Methods (Public)

        /// <summary>
        /// Starts tick processing, but only if instance wasn't started yet.
        /// </summary>
        public override void Start()
        {
            // clear state check
            if (IsRunning)
            {
                return;
            }

            // interval check
            if (Interval.Ticks == 0)
            {
                // A zero interval would elapse on the first tick, so Start refuses it.
                throw new Exception("Interval is not set!");
            }

            // initial-time processing
            if (ElapsedTicks == 0)
            {
                // InitialTime is applied only when the count is zero; a paused timer keeps its
                // progress. Writing through base skips the interval check here.
                base.ElapsedTicks = InitialTime.Ticks;
            }
            
            base.Start();
        }
        #endregion


        // -----------------------
        #region Methods (Protected)
        protected virtual void OnElapsed()
        {
            // Without an override, reaching the interval stops the timer.
            Stop();
        }
        #endregion


        // -----------------------
        #region Methods (Private)
        private void OnElapsedEvent()
        {
            // invoke virtual event
            OnElapsed();

            // Enabled only silences the event: OnElapsed still stops, resets or flips the timer.
            if (Enabled && Elapsed != null)
            {
                Elapsed(this, DateTime.Now);
            }
        }
        #endregion
    }
}
