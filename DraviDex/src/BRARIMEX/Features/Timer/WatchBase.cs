using System;

namespace BRARIMEX.Features.Timer
{
    /// <summary>
    /// Base stopwatch: holds the running flag and tick count and raises Started, Stopped and
    /// Reseted on state changes.
    /// </summary>
    public abstract class WatchBase : IWatch
    {
        protected WatchBase()
        {
        }


        // -----------------------
        #region Events

        /// <summary>
        /// Occurs when state has been switch to Running.
        /// </summary>
        public event WatchEventHandler Started;

        /// <summary>
        /// Occurs when the state has been switch to `Resetting` or `Stopping` and then `Starting`.
        /// </summary>
        public event WatchEventHandler Reseted;

        /// <summary>
        /// Occurs when state has been switch to Stopped.
        /// </summary>
        public event WatchEventHandler Stopped;
        #endregion


        // -----------------------
        #region IWatch
        private TimeSpan mElapsedTime;


        /// <summary>
        /// Gets or sets a value that indicates whether this instance is running.
        /// </summary>
        public bool IsRunning { get; protected set; }

        /// <summary>
        /// Gets an elapsed time.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            // The TimeSpan is rebuilt only when the tick count has changed since the last read.
            get
            {
                if (mElapsedTime.Ticks != ElapsedTicks)
                {
                    mElapsedTime = TimeSpan.FromTicks(ElapsedTicks);
                }
                return mElapsedTime;
            }
        }

        /// <summary>
        /// Gets an elapsed time in ticks.<para/>
        /// Can be overrided for custom implementation, e.g. in Unity-3D: Coroutine.WaitForFixedUpdated.
        /// </summary>
        public virtual long ElapsedTicks { get; protected set; }

        /// <summary>
        /// Starts a watch, but only if it isn't running.
        /// </summary>
        public virtual void Start()
        {
            // clear state check
            if (IsRunning)
            {
                // Calling Start on a running watch raises no second Started event.
                return;
            }
           
            // change state
            IsRunning = true;
            OnStarted();
        }

        /// <summary>
        /// Stops a watch, but only if it is running.
        /// </summary>
        public void Stop()
        {
            // clear state check
            if (!IsRunning)
            {
                // Calling Stop on a stopped watch raises no second Stopped event.
                return;
            }

            // change state
            IsRunning = false;
            // Stopped is raised after IsRunning is already false.
            OnStopped();
        }

        /// <summary>
        /// Resets all data.
        /// </summary>
        public virtual void Reset()
        {
            // update timer
            ElapsedTicks = 0;

            // event
            OnReseted();
        }

        /// <summary>
        /// Resets and starts again.
        /// </summary>
        public void Restart()
        {
            // Reset leaves the running flag alone, so on a running watch Restart only zeroes the
            // count and Start does nothing.
            Reset();
            Start();
        }
        #endregion


        // -----------------------
        #region Events publishing
        private void OnStarted()
        {
            if (Started != null)
            {
                Started(this, DateTime.Now);
            }
        }

        private void OnStopped()
        {
            if (Stopped != null)
            {
                Stopped(this, DateTime.Now);
            }
        }

        private void OnReseted()
        {
            if (Reseted != null)
            {
                Reseted(this, DateTime.Now);
            }
        }
        #endregion
    }
}
