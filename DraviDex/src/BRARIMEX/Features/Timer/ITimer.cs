/*
 * Watch contract extended with a settable interval, remaining and initial time, enabled state and
 * Elapsed event.
 */
using System;


namespace BRARIMEX.Features.Timer
{
    public interface ITimer : IWatch
    {
        event TimerEventHandler Elapsed;

        bool Enabled { get; }
        TimeSpan Interval { get; set; }
        TimeSpan RemainingTime { get; }
        TimeSpan InitialTime { get; }
    }
}
