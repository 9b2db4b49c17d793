/*
 * Keeps two directions, one for PingPong mode and one for every other mode, and decides what
 * happens each time the interval elapses. TimerBase calls OnElapsed from inside the ElapsedTicks
 * setter once the ticks reach Interval. Once stops the timer, Loop resets ticks to zero, and
 * PingPong flips the direction and then resets. DuplexTime reads the elapsed time when the
 * direction is Up and the remaining time when it is Down.
 */
using System;

namespace BRARIMEX.Features.Timer
{
    public abstract class DuplexTimerBase : TimerBase, IDuplexTimer
    {
        /// <summary>
        /// Flipping in PingPong touches only this field, so the direction kept for the other modes
        /// is left as it was.
        /// </summary>
        private TimerDirection mPingPongDirection;
        private TimerDirection mDirection;

        protected DuplexTimerBase()
        {
        }

        #region IDublexTimer

        /// <summary>
        /// Gets or sets a instance's direction.
        /// </summary>
        public TimerDirection Direction
        {
            get { return WrapMode == TimerWrapMode.PingPong ? mPingPongDirection : mDirection; }
            set
            {
                if (WrapMode == TimerWrapMode.PingPong)
                {
                    mPingPongDirection = value;
                }
                else
                {
                    mDirection = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets mode that indicates instance's actions after end of the time.
        /// </summary>
        public TimerWrapMode WrapMode { get; set; }

        /// <summary>
        /// Returns elapsed or remaining time, depends on current direction.
        /// </summary>
        public TimeSpan DuplexTime
        {
            get
            {
                switch (Direction)
                {
                        case TimerDirection.Up:
                        return ElapsedTime;
                        case TimerDirection.Down:
                        return RemainingTime;
                }
                // Reached only for a direction value other than Up or Down, such as a cast
                // integer.
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Changes a current direction.
        /// </summary>
        public void ChangeDirection()
        {
            // Up becomes Down and Down becomes Up; any other value also becomes Down.
            Direction = Direction == TimerDirection.Down ? TimerDirection.Up : TimerDirection.Down;
        }
        #endregion

        #region TimerBase

        protected override void OnElapsed()
        {
            switch (WrapMode)
            {
                case TimerWrapMode.Once:
                    Stop();
                    break;
                case TimerWrapMode.Loop:
                    Reset();
                    break;
                case TimerWrapMode.PingPong:
                    // With a 1-second interval going Up, this turns Down and the ticks go back to
                    // 0, so DuplexTime then counts down from 1 second; ticks past the interval are
                    // not carried over.
                    ChangeDirection();
                    Reset();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
    }
}
